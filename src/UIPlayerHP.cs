/*
 * Displays HP as a fill bar and "current/max" text, easing the shown value toward GameLogic.HP,
 * and flashes +n or -n labels for one second after ShowChangeHP. It registers itself with the
 * scene manager under wmKey so that other UI parts can find it. OnClickBuyHP opens a confirm box,
 * and both of its handlers unpause the game.
 */
using UnityEngine;

public class UIPlayerHP : MonoBehaviour
{
	public const string wmKey = "UIPlayerHP";
	
	public UISprite hpSpr;
	public UILabel hpTxt;
	public UIButton buyHP;
	public UILabel addHP;
	public UILabel subHP;
	public int oldHP;
	
	private float showAddTime;
	private float showSubTime;
	
	void OnInitScene()
	{
		UISceneManager.RegisterObject(wmKey, this);
	}
	
	void OnGameStart()
	{
		oldHP = GameLogic.HP;
		UpdateUI();
	}
	
	void Start ()
	{
		if (GameLogic.gameMode == GameMode.challenge)
		{
			buyHP.gameObject.SetActive(false);
		}
		else
		{
			buyHP.gameObject.SetActive(true);
		}
		addHP.gameObject.SetActive(false);
		subHP.gameObject.SetActive(false);
		oldHP = GameLogic.HP;
		UpdateUI();
	}
	
	void Update ()
	{
		if (showAddTime > 0)
		{
			showAddTime -= Time.deltaTime;
			if (showAddTime <= 0)
			{
				addHP.gameObject.SetActive(false);
			}
		}
		
		if (showSubTime > 0)
		{
			showSubTime -= Time.deltaTime;
			if (showSubTime <= 0)
			{
				subHP.gameObject.SetActive(false);
			}
		}
		
		UpdateHP();
	}
	
	private void UpdateHP()
	{
		// oldHP is the value on screen. While the status is gameStart it jumps straight to the
		// real HP; otherwise it closes a tenth of the gap each frame, and once the gap is under 10
		// it closes the rest in one step. Going from 100 to 40, the step is -6 and the display
		// shows 94.
		if (oldHP == GameLogic.HP)
		{
			return;
		}
		
		if (GameLogic.gameStatus == GameStatus.gameStart)
		{
			oldHP = GameLogic.HP;
		}
		else
		{
			int step = (GameLogic.HP - oldHP) / 10;
			if (step == 0)
			{
				step = GameLogic.HP - oldHP;
			}
			
			oldHP += step;
		}
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		// Fill is clamped to 0..1, and the text shows negative HP as 0.
		float hpRatio = (float)oldHP / GameLogic.maxHP;
		if (hpRatio < 0)
		{
			hpRatio = 0;
		}
		if (hpRatio > 1)
		{
			hpRatio = 1;
		}
		this.hpSpr.fillAmount = hpRatio;
		if (oldHP < 0)
		{
			hpTxt.text = "0/" + GameLogic.maxHP;
		}
		else
		{
			hpTxt.text = oldHP + "/" + GameLogic.maxHP;
		}
	}
	
	public void ShowChangeHP(int hp)
	{
		if (hp > 0)
		{
			addHP.text = "+" + hp;
			showAddTime = 1;
			addHP.gameObject.SetActive(true);
		}
		else if (hp < 0)
		{
			subHP.text = "-" + Mathf.Abs(hp);
			showSubTime = 1;
			subHP.gameObject.SetActive(true);
		}
	}
	
	public void OnClickBuyHP()
	{
		UIMsgBox msgBox = UISceneManager.instance.msgBox;
		msgBox.title = "TextTLGM";
		msgBox.msg = "花费￥0.5元购买500体力，确认购买吗？";
		msgBox.ok = OnSureBuyHP;
		msgBox.cancel = OnCancelBuyHP;
		msgBox.isOKEnabled = false;
		// During an unfinished tutorial the box opens only at the buy-HP step, with OK enabled and
		// a free note added; otherwise OK stays disabled.
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.buyHP)
			{
				return;
			}
			msgBox.isOKEnabled = true;
			msgBox.msg += "[ff0000](本次免费)[-]";
		}
		GameLogic.isGamePaused = true;
		msgBox.Show2();
	}
	
	private void OnSureBuyHP()
	{
		GameLogic.isGamePaused = false;
		if (GameLogic.isGuideLevel && !GameLogic.isGuideComplete)
		{
			if (GameLogic.guideType != GuideType.buyHP)
			{
				return;
			}
			
			UILevelManager levelManager = UILevelManager.Instance;
			levelManager.guideBox.HideHands();
			GameLogic.guideType = GuideType.jump;
			GameLogic.HP += 500;
		}
	}
	
	private void OnCancelBuyHP()
	{
		GameLogic.isGamePaused = false;
	}
}
