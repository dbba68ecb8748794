/*
 * Builds the terms-of-use popup contents. TermsOfUseSelectPopUpContent wires two buttons to open
 * the terms and privacy pages in WebViewManager. TermsOfUseTextPopUpContent turns a list of
 * Containers into one Unity rich-text string, where each entry ends in line breaks and is wrapped
 * in a size tag chosen by its TextLevel; level 1 is also bold. Initialize parks the scroll view at
 * the top and locks it, and OpenDone returns it to the top and unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TermsOfUseSelectPopUpContent : MonoBehaviour
{
  [SerializeField] private ButtonInstantiater m_termsOfUseButton;
  [SerializeField] private ButtonInstantiater m_privacyPolicyButton;

  /// <summary>
  /// Sets the click handlers; each button opens its own fixed page in the in-app web view.
  /// </summary>
  public void Initialize()
  {
    m_termsOfUseButton._button.SetOnClick(null, (_) =>
    {
      WebViewManager.Show("https://www.terms-site.example/appterms/");
    });
    m_privacyPolicyButton._button.SetOnClick(null, (_) =>
    {
      WebViewManager.Show("https://www.terms-site.example/appprivacy/");
    });
  }
}

public class TermsOfUseTextPopUpContent : MonoBehaviour
{
  public enum ContentType
  {
    TermsOfUse,
    PrivacyPolicy,
  }

  public enum TextLevel
  {
    Level_1 = 1,
    Level_2 = 2,
    Level_3 = 3,
  }

  /// <summary>
  /// One block of text together with the level that decides its size and styling.
  /// </summary>
  public class Container
  {
    public TextLevel m_textLevel;
    public string m_text;
  }

  [SerializeField] private Text m_text;
  [SerializeField] private ScrollRect m_scrollRect;

  /// <summary>
  /// Font size per level: 30 for level 1, 20 for level 2 and 10 for level 3.
  /// </summary>
  public static Dictionary<TextLevel, int> m_textLevelToSize = new Dictionary<TextLevel, int>()
  {
    {TextLevel.Level_1,30},
    {TextLevel.Level_2,20},
    {TextLevel.Level_3,10},
  };

  public void Initialize(ContentType contentType)
  {
    // A normalizedPosition y of 1 is the top of the content. Scrolling stays off until OpenDone
    // re-enables it.
    this.m_scrollRect.normalizedPosition = new Vector2(0.5f, 1.0f);
    this.m_scrollRect.enabled = false;

    switch (contentType)
    {
      case ContentType.TermsOfUse:
        this.SetText(ContentType.TermsOfUse, this.GetDebugData());
        break;
      // No text is built for the privacy policy, so m_text keeps whatever it already held.
      case ContentType.PrivacyPolicy:
        break;
      default:
        break;
    }
  }

  public void OpenDone()
  {
    this.m_scrollRect.normalizedPosition = new Vector2(0.5f, 1.0f);
    this.m_scrollRect.enabled = true;

  }

  private void SetText(ContentType contentType, List<Container> containerList)
  {
    string text = string.Empty;
    switch (contentType)
    {
      case ContentType.TermsOfUse:
        for (int i = 0; i < containerList.Count; i++)
        {
          // Entries are concatenated in list order with no separator beyond their own newlines.
          text += this.SetTextTag(containerList[i]);
        }
        break;
      case ContentType.PrivacyPolicy:
        break;
      default:
        break;
    }

    m_text.text = text;
  }

  /// <summary>
  /// Level 1 entries end with one newline and the others with two. The size tag, plus bold for
  /// level 1, then wraps the text together with its newlines. For example, level 1 "A" gives
  /// &lt;b&gt;&lt;size=30&gt;A\n&lt;/size&gt;&lt;/b&gt;, and level 2 "B" gives
  /// &lt;size=20&gt;B\n\n&lt;/size&gt;.
  /// </summary>
  private string SetTextTag(Container container)
  {
    var text = container.m_text;
    text = this.SetNewLine(text);
    if (container.m_textLevel != TextLevel.Level_1)
    {
      text = this.SetNewLine(text);
    }

    switch (container.m_textLevel)
    {
      case TextLevel.Level_1:
        text = this.SetTextTag_Level1(text);
        break;
      case TextLevel.Level_2:
        text = this.SetTextTag_Level2(text);
        break;
      case TextLevel.Level_3:
        text = this.SetTextTag_Level3(text);
        break;
      default:
        break;
    }

    return text;
  }

  private string SetTextTag_Level1(string text)
  {
    var tmpText = text;
    tmpText = this.SetTextSize(m_textLevelToSize[TextLevel.Level_1], tmpText);
    tmpText = this.SetTextBold(tmpText);
    return tmpText;
  }
  private string SetTextTag_Level2(string text)
  {
    var tmpText = text;
    tmpText = this.SetTextSize(m_textLevelToSize[TextLevel.Level_2], tmpText);
    return tmpText;
  }
  private string SetTextTag_Level3(string text)
  {
    var tmpText = text;
    tmpText = this.SetTextSize(m_textLevelToSize[TextLevel.Level_3], tmpText);
    return tmpText;
  }

  private string SetTextSize(int size, string text)
  {
    // <size=XX>*****</size>
    return "<size=" + size.ToString() + ">" + text + "</size>";
  }

  private string SetTextBold(string text)
  {
    // <b>****</b>
    return "<b>" + text + "</b>";
  }

  /// <summary>
  /// Only appends a newline; SetTextTag calls it once or twice depending on the level.
  /// </summary>
  private string SetNewLine(string text)
  {
    return (text + "\n");
  }

  /// <summary>
  /// Returns entries in display order: two level 2 paragraphs, then alternating level 1 numbered
  /// headings and level 2 bodies whose bullet lines are separated by embedded newlines.
  /// </summary>
  private List<Container> GetDebugData()
  {
    List<Container> debugData = new List<Container>();

    Container container = new Container();
    container.m_textLevel = TextLevel.Level_2;
    container.m_text = "<color=red>※最終的にはマスターから取得</color>";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_2;
    container.m_text =
      "サンプル株式会社（以下「当社」といいます。）は、当社が提供する全てのサービス（以下、「本サービス」をいいます。）における個人情報及びユーザーに関するその他の情報を次に定めるとおり取り扱います。当社サービスをご利用いただく際には、本ポリシーを十分にご理解いただき、同意いただける場合に限って、ご利用されることをお願い申し上げます。" + 
      "                                                                                ";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_1;
    container.m_text = "1.個人情報の定義";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_2;
    container.m_text = "当社は、個人情報とは、個人情報の保護に関する法律に規定される生存する個人に関する情報（氏名、生年月日、その他の特定の個人を識別することができる情報）及び特定の個人と結びついて使用されるメールアドレスその他の個人に関する属性情報であると認識しています。";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_1;
    container.m_text = "2. 個人情報利用目的の特定";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_2;
    container.m_text = "・ゲーム・映像・音楽等のコンテンツ配信及びこれらに関するサービスの提供" +
      "\n" +
      "・サービスの開発、およびサービス向上を目的とした統計、分析、アンケート等のマーケティング活動" +
      "\n" +
      "・お問い合わせ・ご相談・苦情への対応、紛争の解決";

    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_1;
    container.m_text = "3. 個人情報利用の制限";
    debugData.Add(container);

    container = new Container();
    container.m_textLevel = TextLevel.Level_2;
    container.m_text = "当社は、あらかじめご本人の同意を得ず、利用目的の達成に必要な範囲を超えて個人情報を取扱うことはありません。ただし、次の場合はこの限りではありません。" +
      "\n" +
      "・法令に基づく場合" +
      "\n" +
      "・人の生命、身体または財産の保護のために必要がある場合であって、ご本人の同意を得ることが困難であるとき" +
      "\n" +
      "・公衆衛生の向上または児童の健全な育成の推進のために特に必要がある場合であって、ご本人の同意を得ることが困難であるとき" +
      "\n" +
      "・国の機関もしくは地方公共団体またはその委託を受けた者が法令の定める事務を遂行することに対して協力する必要がある場合であって、ご本人の同意を得ることにより当該事務の遂行に支障を及ぼすおそれがあるとき";
    debugData.Add(container);


    return debugData;
  }
}
