/*
 * Fills one raid row of the board, driven from Update rather than from data binding. While the
 * board popup's raidOpn flag is 1, each Update finds the quest id in the name text and replaces it
 * with the quest name. It then shows a lock mask from the quest's unlock chain, sets the boss
 * banner, time limit and HP, and decrements the scroller's shared RaidStop counter. When the
 * counter is no longer positive, one cell resets raidOpn to 0, which stops the pass for every
 * cell. The sally button selects the quest's area and opens that quest.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DB.Master;
using System.Text;

public class RaidingCellVew : EnhancedScrollerCellView {

	[SerializeField]
	public RaidBoardPopUpContent _Raidpop;
	[SerializeField]
	private RaidScroller _RaidScroller;

	public Text txtArea_QuestName;
	public Text txtTime;
	public Text txtHp;

	/// <summary>
	/// Quest id parsed from the name text, and used later by the sally button.
	/// </summary>
	int ID;

	public GameObject QuestFlgMsk;

	public Image imgBossBaner;
	public Image imgHpGauge;

	public Button btnSally;

	TGear gear;
	public m_quest m_qt;

	void Start()
	{
		btnSally.SetOnClick(d => {
			m_quest quest = DB.Master.m_quest.Instance.ById(ID);
			Player.Instance.Battle.SelectedAreaId = quest.area_id;
			QuestSelectScenePresenter.i.OnClickQuestPoint(ID, gear);
		});

	}

	void Update()
	{
		if (_Raidpop.raidOpn == 1)
        {
			if (_RaidScroller.RaidStop > 0)
            {
				// The name label first holds the quest id as text, and this step overwrites it
				// with the name.
				var sb = new StringBuilder();
				var val = txtArea_QuestName.GetComponent<Text>().text;
				this.ID = val.ToInt();
				m_quest m_qu = DB.Master.m_quest.Instance.ById(ID);
				txtArea_QuestName.text = "" + m_qu.name;


				// The mask is switched on only when each listed prerequisite exists in the
				// player's quest list uncleared, reading slots 1 to 5 until the first 0. For
				// example, slot 1 uncleared with slot 2 at 0 shows it; slot 2 cleared or missing
				// leaves the mask unchanged. Nothing here switches the mask off.
				if (m_qu.unlock_quest_id1 != 0)
				{
					int unlockId1 = m_qu.unlock_quest_id1;
					QuestInfo unlockQuest1 = Player.Instance.QuestsInfos.Where(y => y.id == unlockId1).FirstOrDefault();
					if (unlockQuest1 != null && unlockQuest1.is_cleared == false) {
						if (m_qu.unlock_quest_id2 != 0)
						{
							int unlockId2 = m_qu.unlock_quest_id2;
							QuestInfo unlockQuest2 = Player.Instance.QuestsInfos.Where(y => y.id == unlockId2).FirstOrDefault();
							if (unlockQuest2 != null && unlockQuest2.is_cleared == false)
							{
								if (m_qu.unlock_quest_id3 != 0)
								{
									int unlockId3 = m_qu.unlock_quest_id3;
									QuestInfo unlockQuest3 = Player.Instance.QuestsInfos.Where(y => y.id == unlockId3).FirstOrDefault();
									if (unlockQuest3 != null && unlockQuest3.is_cleared == false)
									{
										if (m_qu.unlock_quest_id4 != 0)
										{
											int unlockId4 = m_qu.unlock_quest_id4;
											QuestInfo unlockQuest4 = Player.Instance.QuestsInfos.Where(y => y.id == unlockId4).FirstOrDefault();
											if (unlockQuest4 != null && unlockQuest4.is_cleared == false)
											{
												if (m_qu.unlock_quest_id5 != 0)
												{
													int unlockId5 = m_qu.unlock_quest_id5;
													QuestInfo unlockQuest5 = Player.Instance.QuestsInfos.Where(y => y.id == unlockId5).FirstOrDefault();
													if (unlockQuest5 != null && unlockQuest5.is_cleared == false)
													{
														QuestFlgMsk.gameObject.SetActive(true);
													}
												}
                                                else
                                                {
													QuestFlgMsk.gameObject.SetActive(true);
												}
											}
										}
										else
										{
											QuestFlgMsk.gameObject.SetActive(true);
										}
									}
								}
								else
								{
									QuestFlgMsk.gameObject.SetActive(true);
								}
							}
						}
						else
						{
							QuestFlgMsk.gameObject.SetActive(true);
						}
					}
				}

				var boss = DB.Master.m_quest_boss.Instance.ById(m_qu.boss_id);
				imgBossBaner.sprite = SingletonBehaviour<ResourceMan>.i.GetBossBannerSprite(boss);

				// The limit is in minutes, so 135 gives 2 and 15 and displays as 02:15:00. The
				// seconds field is always the literal "00".
				int zan = m_qu.raid_time_limit;
				int Hour = zan / 60;
				int minute = zan - Hour * 60;
				sb.Append("制限時間 : ");
				sb.AppendFormat("{0:D2}:{1:D2}:{2:D2}", Hour, minute, "00");
				txtTime.text = sb.ToString();

				txtHp.text = "HP " + boss.hp;

				// RaidStop is shared by all cells, and each cell's pass consumes one count.
				_RaidScroller.RaidStop--;
			}
			else
            {
				_Raidpop.raidOpn = 0;
            }
		}
	}
}
