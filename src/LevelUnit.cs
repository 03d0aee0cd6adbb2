/*
 * Draws one editor grid cell from its LevelUnitInfo and forwards mouse events to LevelEditor
 * through delegate fields assigned at spawn. UpdateImage redraws the border, shows the highlight
 * when LevelEditor.focusUnit holds the same info, and picks sprites by entity type via UpdateBox,
 * UpdateProp or UpdateGuide. The info object is shared with LevelConfig, so UnitCell and
 * UnitSelector change saved data directly and only call UpdateImage to show it.
 */
using UnityEngine;

public class LevelUnit : MonoBehaviour {
	public tk2dSprite body;
	public tk2dSprite icon1;
	public tk2dSprite icon2;

	public LineRenderer box;
	public GameObject sel;
	public tk2dTextMesh coord;
	public tk2dTextMesh guideID;

	public LevelUnitInfo unitInfo;

	public    delegate void EventCallback(LevelUnit unit);

	public EventCallback mouseEnter;
	public EventCallback mouseDown;
	public EventCallback mouseExit;

	// Use this for initialization
	void Start () {
		if(unitInfo != null) {
			// The object name is the zero-padded coordinates, e.g. 3, 12 gives 003.012.
			name = unitInfo.x.ToString("d3") + "." + unitInfo.y.ToString("d3");
			coord.text = "x=" + unitInfo.x + " y=" + unitInfo.y;
		}

		UpdateImage();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The border is a five-point line from the world position shifted 40 left, 79 wide and 79
	/// tall, with the last point repeating the first to close it.
	/// </summary>
	public void UpdateImage() {
		Vector3 pos = transform.position;
		pos.x -= 40f;

		int ty = 79;
		int mx = 79;

		box.SetPosition(0, pos + new Vector3(0, 0));
		box.SetPosition(1, pos + new Vector3(0, ty));
		box.SetPosition(2, pos + new Vector3(mx, ty));
		box.SetPosition(3, pos + new Vector3(mx, 0));
		box.SetPosition(4, pos + new Vector3(0, 0));

		// Without info only the border is drawn.
		if(unitInfo == null) {
			return;
		}

		// Focus is matched by shared info, not by component identity.
		if(LevelEditor.focusUnit != null
			&& LevelEditor.focusUnit.unitInfo == unitInfo) {
			sel.SetActive(true);
		} else {
			sel.SetActive(false);
		}

		switch(unitInfo.entityType) {
		case EntityType.box:
			UpdateBox();
			break;
		case EntityType.prop:
			UpdateProp();
			break;
		case EntityType.guide:
			UpdateGuide();
			break;
		default:
			body.gameObject.SetActive(false);
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(false);
			guideID.gameObject.SetActive(false);
			break;
		}
	}

	void UpdateBox() {
		body.gameObject.SetActive(true);
		guideID.gameObject.SetActive(false);

		// BoxType.none shows a fruit sprite named by the propType number, e.g. 2 gives "fruit2".
		// Empty and metal show no icon, and the remaining listed types show a hand sprite in
		// icon1. Any other value leaves the sprites unchanged.
		switch(unitInfo.boxType) {
		case BoxType.none:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(true);
			icon2.SetSprite("fruit" + (int)unitInfo.propType);
			break;

		case BoxType.empty:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(false);
			break;

		case BoxType.metal:
			body.SetSprite("box4");
			icon1.gameObject.SetActive(false);
			icon2.gameObject.SetActive(false);
			break;

		case BoxType.unknow:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(true);
			icon1.SetSprite("handq");
			icon2.gameObject.SetActive(false);
			break;
		case BoxType.scissor:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(true);
			icon1.SetSprite("hand1");
			icon2.gameObject.SetActive(false);
			break;
		case BoxType.rock:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(true);
			icon1.SetSprite("hand2");
			icon2.gameObject.SetActive(false);
			break;

		case BoxType.paper:
			body.SetSprite("box1");
			icon1.gameObject.SetActive(true);
			icon1.SetSprite("hand3");
			icon2.gameObject.SetActive(false);
			break;
		}
	}

	void UpdateProp() {
		body.gameObject.SetActive(true);
		guideID.gameObject.SetActive(false);
		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);

		body.SetSprite("fruit" + (int)unitInfo.propType);
	}

	void UpdateGuide() {
		body.gameObject.SetActive(true);
		guideID.gameObject.SetActive(true);
		guideID.text = "Guide " + unitInfo.guideID;
		icon1.gameObject.SetActive(false);
		icon2.gameObject.SetActive(false);

		body.SetSprite("guide");
	}

	/// <summary>
	/// A callback that was never assigned is skipped.
	/// </summary>
	void FireEvent(EventCallback fx) {
		if(fx != null) {
			fx(this);
		}
	}

	void OnMouseDown() {
		FireEvent(mouseDown);
	}

	void OnMouseEnter() {
		FireEvent(mouseEnter);
	}

	void OnMouseExit() {
		FireEvent(mouseExit);
	}

}
