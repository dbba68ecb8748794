/*
 * Backs a character-list pop-up for Unity, built as a MonoBehaviour and declared as the delegate
 * of an EnhancedScroller. It holds Inspector-wired references to buttons, texts, tweens, masks and
 * markers, plus scratch fields for character and gear stats and many int flags. Several controls
 * come in sets of five: slot buttons, preset buttons, red marks and preset flags. A static list
 * collects instances through the i property, and a lazily cached lookup finds the diff view under
 * the left character root. Mode records which screen the pop-up is in, starting at Character.
 */
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public partial class NewCharaListPopUpContents : MonoBehaviour, IEnhancedScrollerDelegate
{
	#region Constants

	/// <summary>
	/// Compile-time constant, so every use is fixed at five columns when built.
	/// </summary>
	private const int CHARA_CELL_COLUMN_COUNT = 5;

	#endregion
	#region Variables

	/// <summary>
	/// These five lists have no initializer, so they stay null until assigned from the Inspector or
	/// by other code.
	/// </summary>
	public List<TChara> _SaveCharas;                 //Aキャラがセットされていた場合に、空白にしないキャラをここに格納する。
	public List<TChara> _SaveCharas2;                //Bキャラがセットされていた場合に、空白にしないキャラをここに格納する。
	public List<TChara> _SaveCharas3;                //Cキャラがセットされていた場合に、空白にしないキャラをここに格納する。
	public List<TChara> _SaveCharas4;                //Dキャラがセットされていた場合に、空白にしないキャラをここに格納する。
	public List<TChara> _SaveCharas5;                //Eキャラがセットされていた場合に、空白にしないキャラをここに格納する。

	/// <summary>
	/// Declared without an initializer, unlike the gear collections further down, so it is null
	/// until assigned.
	/// </summary>
	List<TChara> _characters;

	const string SCI = "SCI";
	UISysTGearRoot _tGear;
	UISysTCharaRoot[] _tChara;
	/// <summary>
	/// Four m_ arrays and five PR_ arrays are public, so Unity can fill them from the Inspector;
	/// nothing here sets their lengths.
	/// </summary>
	public UISysTCharaRoot[] m_charaRootArry;
	public UISysTCharaRoot[] m_charaRootArry2;
	public UISysTCharaRoot[] m_charaRootArry3;
	public UISysTCharaRoot[] m_charaRootArry4;
	public UISysTCharaRoot[] PR_charaRootArry;
	public UISysTCharaRoot[] PR_charaRootArry2;
	public UISysTCharaRoot[] PR_charaRootArry3;
	public UISysTCharaRoot[] PR_charaRootArry4;
	public UISysTCharaRoot[] PR_charaRootArry5;

	/// <summary>
	/// One list shared by every instance; it stays null until the first assignment to i creates it.
	/// </summary>
	public static List<NewCharaListPopUpContents> iList;				// スタック

	#region NGUI
	/// <summary>
	/// Both public and marked SerializeField, so the Inspector assigns it either way.
	/// </summary>
	[SerializeField] public EnhancedScrollerCellView _CellView;

	//縦横スクロール用Scroller
	[System.NonSerialized] public EnhancedScroller _Scroller;
	#region Anim
	/// <summary>
	/// Tween handles for the scroll area, auto button, skill plate, front mask and grid, all
	/// assigned in the Inspector.
	/// </summary>
	[SerializeField] TweenPos _ScrollTweenPos;
	[SerializeField] TweenPos _btnAutoTweenPos;
    [SerializeField] TweenPos _SkillPlateTweenPos;
    [SerializeField] TweenPos _bg_front_maskTweenPos;
	[SerializeField] TweenPos _h_gridTweenPos;
	[SerializeField] Image bg_front_mask;
	#endregion Anim

	/// <summary>
	/// Search root for the _uiSysCharaDiffRoot getter; it must be assigned before that property is
	/// read, or the lookup throws.
	/// </summary>
	[SerializeField] public UISysTCharaRoot _TCharaRootLeft;
	[SerializeField] UISysTCharaRoot _TCharaRootRight;

	/// <summary>
	/// Backing cache for _uiSysCharaDiffRoot, filled on first read.
	/// </summary>
	UISysCharaDiffRoot _UISysCharaDiffRoot;

	/// <summary>
	/// Starts false and is public, so other code sets it.
	/// </summary>
	public bool _TutorialShinkaFlag = false;				//チュートリアルで進化が選ばれている場合はtrue



	[SerializeField]
	private GameObject TxCharaNum;

	[SerializeField]
	private GameObject gearPosition;

	[SerializeField]
	private GameObject bgFront;

	[SerializeField]
	private GameObject bgScroll;

	/// <summary>編成自動選択窓</summary>
	[SerializeField] private GameObject CharaPuriBox;			//プリセットウィンドウの開いてるウィンドウ
	[SerializeField] private GameObject Purimsk;				//プリセットウィンドウの後ろのマスク
	#region Chara SetButton
	/// <summary>
	/// Two objects paired with the slot buttons to show a selected look.
	/// </summary>
	[SerializeField]	private GameObject TeFlg;					//選択されているように見せるフラグ
	[SerializeField]	private GameObject Ttemsk;					//選択されているように見せるマスク
	#endregion Chara SetButton

	#region gear help
	[SerializeField]	private GameObject GearstH;					//ギアステータスの移動先へのマスク
	[SerializeField]	private GameObject Heber;					//宝箱への赤印
	#endregion gear help

    #region Red Mark
    [SerializeField] 
	private GameObject R1;					//ミニウインドウレッドマーク1
	[SerializeField]
	private GameObject R2;					//ミニウインドウレッドマーク2
	[SerializeField]
	private GameObject R3;					//ミニウインドウレッドマーク3
	[SerializeField]
	private GameObject R4;					//ミニウインドウレッドマーク4
	[SerializeField]
	private GameObject R5;					//ミニウインドウレッドマーク5
	#endregion Red Mark

	#region RedMark Available
	[SerializeField]
	private GameObject SelCharaE1;
	[SerializeField]
	private GameObject SelCharaE2;
	[SerializeField]
	private GameObject SelCharaE3;
	[SerializeField]
	private GameObject SelCharaE4;
	[SerializeField]
	private GameObject SelCharaE5;
	#endregion RedMark Available

	#region Preset ON Flag	プリセット変更があった場合に作動するフラグ
	[SerializeField]
	private GameObject PuriE1;          //プリセットID0
	[SerializeField]
	private GameObject PuriE2;          //プリセットID1
	[SerializeField]
	private GameObject PuriE3;          //プリセットID2
	[SerializeField]
	private GameObject PuriE4;          //プリセットID3
	[SerializeField]
	private GameObject PuriE5;          //プリセットID4
	#endregion Preset ON Flag

	#region grid
	[SerializeField]
	private GameObject _Charagrid;		//キャラのグリッド
	#endregion grid

	#region Massage
	[SerializeField]
	private GameObject _LeftMsg;		//キャラクリック説明
	[SerializeField]
	private GameObject _RightMsg;		//ギアクリック説明
	[SerializeField]
	private GameObject _GoNoCharaMsg;	//キャラが0の場合に出るメッセージ
	[SerializeField]
	private GameObject _GoArrow;		//リストから上下キャラクターメッセージ
	[SerializeField]
	private GameObject _GoPleaseSelect;
	[SerializeField]
	private GameObject _GoExpBar;			//しんか
	[SerializeField]
	private GameObject _GoFeedInfo;			//フィードバーが出てる時
	[SerializeField]
	private GameObject _GoGearName;			//ギア名
	[SerializeField]
	private GameObject _SetChara;			//キャラをクリックして欲しいマーク
	#endregion Massage
	#region Mask
	[SerializeField]
	public GameObject _CharaMask;			//編成時のマスク
	#endregion Mask
	[SerializeField]
	private RectTransform _Content;
	/// <summary>
	/// Holds the preset layout; it is a RectTransform, so its size and position can be changed by
	/// code.
	/// </summary>
	[SerializeField] private RectTransform _rectPresetGroup;		//編成プリセット用
	#region Selbutton	キャラのボタン
	/// <summary>
	/// Five slot buttons, public so other classes can hook their events.
	/// </summary>
	[SerializeField] public Button chara1;
	[SerializeField] public Button chara2;
	[SerializeField] public Button chara3;
	[SerializeField] public Button chara4;
	[SerializeField] public Button chara5;
	#endregion Selbutton


	#region CharaPuri	編成プリセット
	#region SelectAll キャラ選択解除
	[SerializeField] public Button CharaAllNo;      //キャラ選択解除
	#endregion SelectAll

	#region Preset プリセット関連ボタンの制御
	[SerializeField] public Button CharaPuri;           //編成ボタン(左下)

	[SerializeField] public Button CharaPuriClose;      //ウィンドウを閉じる

	[SerializeField] public Button PuriG1;              //プリセット1
	[SerializeField] public Button PuriG2;              //プリセット2
	[SerializeField] public Button PuriG3;              //プリセット3
	[SerializeField] public Button PuriG4;              //プリセット4
	[SerializeField] public Button PuriG5;              //プリセット5

	[SerializeField] public Button CharaPuriSv;         //保存ボタン
	[SerializeField] public Button CharaPuriLd;         //読込ボタン
	#endregion Preset
	#endregion CharaPuri


	#region Auto LoopeBtn   オートループのボタン
	[SerializeField] public Button _BtnLoope;
	[SerializeField] public Button _BtnLoopeHidden;
	[SerializeField] public Button _BtnEnd;
	#endregion Auto LoopeBtn

	#region Button
	[SerializeField] public ButtonInstantiater _BtnOk;
	[SerializeField] public ButtonInstantiater _BtnTutorialOk;
	[SerializeField] public ButtonInstantiater _BtnTraining;
	[SerializeField] public ButtonInstantiater _BtnLimitBreak;
	//オート編成との連携
	[SerializeField] public ButtonInstantiater _BtnAutoSelect;

	#endregion Button

	#region SetGearStatus ギアステータス
	#region SetGearStatusNum ギアのステータスを格納するローカル変数
	[SerializeField] private Text _GearName;
	/// <summary>
	/// Total power is kept as a string while the other gear stats are ints, so it can be shown as
	/// preformatted text.
	/// </summary>
	[SerializeField] private string TotalSpecD;				//総戦闘力
	[SerializeField] private int HpD;						//HP
	[SerializeField] private int AttackD;					//ATK
	[SerializeField] private int DefenseD;					//DEF
	[SerializeField] private int LuckD;						//LUCK
	[SerializeField] private int MobilityD;				//Mob
	[SerializeField] private int ConversionD;				//NT
	#endregion SetGearStatus
	#region SetGearHelpDText ギアステータスの説明
	[SerializeField] private Text _TxtHPD;
	[SerializeField] private Text _TxtAttackD;
	[SerializeField] private Text _TxtDefenseD;
	[SerializeField] private Text _TxtLuckD;
	[SerializeField] private Text _TxtMobilityD;
	[SerializeField] private Text _TxtConversionD;
	#endregion SetGearHelpDText

	#endregion SetGearStatus
	#region SetCharaHelp キャラのステータスを格納するローカル変数
	/// <summary>
	/// The character stats repeat the gear set without the D suffix; TotalSpec is again a string.
	/// </summary>
	[SerializeField] private string TotalSpec;					//総戦闘力
	[SerializeField] private int Hp;							//HP
	[SerializeField] private int Attack;						//ATK
	[SerializeField] private int Defense;						//DEF
	[SerializeField] private int Luck;							//LUCK
	[SerializeField] private int Mobility;					//Mob
	[SerializeField] private int Conversion;					//NT
	#endregion SetCharaHelp
	#region Text表示
	[SerializeField] private Text _TxtTotalSpec;
	[SerializeField] private Text _TxtHP;
	[SerializeField] private Text _TxtAttack;
	[SerializeField] private Text _TxtDefense;
	[SerializeField] private Text _TxtLuck;
	[SerializeField] private Text _TxtMobility;
	[SerializeField] private Text _TxtConversion;
	#endregion Text表示
	#region  SetItems アイテム
	[SerializeField] private Text _Zm;
	[SerializeField] private Text _Sm;
	[SerializeField] private Text _TxtFeedCnt;
	[SerializeField] private Text _TxtGold;
    #endregion SetItems

    #region SpineMini
    [SerializeField] private Transform _TraSpipneSmall;			//ギアアイコン小
	[SerializeField] private Transform _TraSpipneBig;			//ギアアイコン大
	#endregion SpineMini

	#region BtnLockChara LockSetting
	[SerializeField] public Button _BtnCharaLock;
	[SerializeField] private Image _imgBtnCharaLock;
	[SerializeField] private Image _imgCharaLock;
	[SerializeField] public Image _fingerOne;
	#endregion BtnLockChara
	#endregion NGUI

	public Mode _Mode = Mode.Character;			// モード
	PopUpBase _PopUpBase;
	List<TChara> _TCharaList;
	CharaMergeExpBar _CharaMergeExpBar;


	#region Sorting/Filtering
	// Sorting & Filtering
	List<SortFilter2.SortFilterInfo> _SortFilterInfoList;
	SortFilter2 _SortFilter2;

	#endregion

	/// <summary>
	/// These three collections are created when the object is constructed, so they are never null.
	/// The two dictionaries are keyed by TGear, mapping each gear to its spawned objects and to its
	/// characters.
	/// </summary>
	private List<GameObject> goGears = new List<GameObject>();
	private Dictionary<TGear, List<GameObject>> goSpines = new Dictionary<TGear, List<GameObject>>();
	private Dictionary<TGear, List<TChara>> Charas = new Dictionary<TGear, List<TChara>>();

	#region Chara

	/// <summary>
	/// The only private index here; the R variant and the others below are public.
	/// </summary>
	int indexCharaSelect;
	public int indexCharaSelectR;
	public int ALChara;
	public int ALCharaSub;
	public int ALOK;
	public int MDF;
    public int index;
    public int Gearindex;
	public int IsFalse;
	public int Iconflg;
	public int IconEflg;
	public int Al;
	public int Al2;
	public int Zm;
	public int Sm;
	public int ZmTF;
	/// <summary>
	/// Starts at the origin. The three readonly targets share x = 396 and differ only in y: -150, 0
	/// and 50. They are fixed once the object is constructed.
	/// </summary>
	private Vector3 _window_Position = Vector3.zero;
	private readonly	Vector3 _window_Target_Position = new Vector3(396f, -150f, 0f);
	private readonly	Vector3 _window_SetChara_Position = new Vector3(396f, 0f, 0f);
	private readonly	Vector3 _window_Fead_Position = new Vector3(396f, 50f, 0f);

	public int TutExflg;
	/// <summary>
	/// Stored as int rather than bool, as are the other flag fields below.
	/// </summary>
	public int PuriLdPopflg;                //プリセット確認用ポップアップが開かれているか判別
	public int PuriLdPopflgsub;                //プリセット読込専用ボタンが押されたかどうか判別
	/// <summary>
	/// Both lists start empty rather than null, so callers can add to them at once.
	/// </summary>
	public List<TChara> _CopiedList = new List<TChara>();
	public List<TGear> _playerGears = new List<TGear>();

	public int PuriLdSetflg;                //セットでキャラクター回収した判別
	public int PuriLdSetflg1;               //プリセット1が押された時の判別
	public int PuriLdSetflg2;               //プリセット2が押された時の判別
	public int PuriLdSetflg3;               //プリセット3が押された時の判別
	public int PuriLdSetflgMain;            //プリセット回収がされているか判別
	public int Setchara1;
	public int Setchara2;
	public int Setchara3;
	public int Setchara4;
	public int Setchara5;
	public int Selchara1;
	public int Selchara2;
	public int Selchara3;
	public int Selchara4;
	public int Selchara5;
	/// <summary>
	/// Starts false; nothing in these fields opens the pop-up.
	/// </summary>
	private bool _isOpen = false;
	private string getFeedGoldKey;

	public bool autoSelectFlag = false;
	/// <summary>
	/// Static, so its value is shared by every instance and kept until code resets it.
	/// </summary>
	public static bool ToClickedLimitBreakButton = false;

	/// <summary>
	/// Starts at 1. The PuriE fields are commented as preset IDs 0 to 4, so check which numbering a
	/// reader expects before comparing.
	/// </summary>
	public int PuriSelG = 1;
	/// <summary>
	/// Unit vector (1, 1, 1), the scale that leaves a transform unchanged.
	/// </summary>
	private Vector3 _presetVec3 = new Vector3(1f, 1f, 1f);
	public List<TChara> autoLastChara = new List<TChara>();


	AudioSource _AudioSource;

	/// <summary>
	/// Private int with no initializer, so it starts at 0.
	/// </summary>
	private int state;
	#endregion
	#endregion Variables

	/// <summary>
	/// Shared accessor. Setting it pushes onto iList; reading it calls Peek on that same list.
	/// </summary>
	public static NewCharaListPopUpContents i
	{
		get
		{
			return iList.Peek();
		}
		set
		{
			// Creates the list on first assignment, so a set is always safe even when nothing has
			// been stored yet.
			if (iList == null)
			{
				iList = new List<NewCharaListPopUpContents>();
			}
			// Each assignment appends and never replaces. Assigning twice leaves two entries, and
			// assigning null adds a null entry.
			iList.Add(value);
		}
	}

	public UISysCharaDiffRoot _uiSysCharaDiffRoot
	{
		get
		{
			// Searches children only while the cache is null. If no UISysCharaDiffRoot exists
			// under the left root, it returns null and searches again on the next read.
			if (_UISysCharaDiffRoot == null)
			{
				_UISysCharaDiffRoot = _TCharaRootLeft.GetComponentInChildren<UISysCharaDiffRoot>();
			}
			return _UISysCharaDiffRoot;
		}
	}


	// モード
	public enum Mode
	{
		/// <summary>
		/// First member, so its value is 0, and _Mode starts here through its initializer.
		/// </summary>
		Character,
		Gear,
		/// <summary>
		/// Query and OP carry no comments here; their meaning comes from the code that switches on
		/// _Mode.
		/// </summary>
		Query,
		OP,
		select_merge_target,				// クルーストレージ：強化するクルーを選ぶ
		select_merge_feed					// クルーストレージ：素材を選ぶ
	}
}
