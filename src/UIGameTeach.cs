/*
 * Paged tutorial viewer in which each page is one screen wide. Start sizes the clip region, grid
 * cells and child sprites to the UI camera aspect times 600. When a drag stops, OnScrollStop picks
 * a page edge in the drag direction. Update then moves the content toward it 50 units per frame
 * until it lands. isMoving pauses snapping during a drag, and isAligned stops it once settled.
 */
using UnityEngine;

public class UIGameTeach : MonoBehaviour {
	public UIScrollView scrollView;
	public UIGrid grid;
	public UIPanel panel;

	bool isMoving;
	float endX;
	float beginX;
	bool isAligned = true;

	void Start() {
		UISceneManager smgr = UISceneManager.GetInstance();
		// E.g. an aspect of 1.778 gives 1067 units per page.
		float cellWidth = Mathf.Round(smgr.uiCamera.aspect * 600);
		Vector4 clipRegion = panel.finalClipRegion;
		clipRegion.z = cellWidth;
		panel.baseClipRegion = clipRegion;
		grid.cellWidth = cellWidth;

		int cc = grid.transform.childCount;
		for(int i=0; i<cc; ++i) {
			UISprite s = grid.transform.GetChild(i).GetComponent<UISprite>();
			s.width = (int)cellWidth;
			s.ResetAndUpdateAnchors();
		}

		scrollView.ResetPosition();
		scrollView.onStoppedMoving = OnScrollStop;
		scrollView.onDragStarted = OnDragStart;

		grid.Reposition();
	}

	void Update() {
		if(UIUtils.IsBackKey()) {
			HideTeach();
			return;
		}

		if(isAligned) {
			return;
		}

		if(isMoving) {
			return;
		}

		// check pos is round
		float speed = 50;
		// MoveTowards never overshoots, so the exact equality check below ends the snap.
		float x = Mathf.MoveTowards(panel.transform.localPosition.x, endX, speed);
		scrollView.transform.localPosition = new Vector3(x, 0, 0);
		// The clip offset moves opposite to the content, so the visible window stays fixed on
		// screen.
		panel.clipOffset = new Vector2(-x, 0);

		if(x == endX) {
			isAligned = true;
			return;
		}
	}

	public void ShowTeach() {
		this.gameObject.SetActive(true);
		scrollView.ResetPosition();
		isMoving = false;
		isAligned = true;
	}

	public void HideTeach() {
		this.gameObject.SetActive(false);
		UISceneManager.instance.ClosePopupList();
	}

	void OnScrollStop() {
		float cw = grid.cellWidth;

		isMoving = false;
		endX = panel.transform.localPosition.x;
		float dir = Mathf.Sign(endX - beginX);
		// Adding 0.49 toward the drag turns even a small drag into a page turn. E.g. cw 1000 with
		// a drag from 0 to -300: -0.3 - 0.49 = -0.79 rounds to -1, giving -1000. When there is no
		// movement, Sign gives 1 and 0.49 rounds back to 0.
		endX = Mathf.Round(endX / cw + 0.49f * dir) * cw;

		// calc totalwidth
		if(endX > 0) {
			endX = 0;
		}
		// The snap target is clamped between 0 and the last page, e.g. 4 pages of 1000 allow -3000
		// to 0.
		float minx = -(grid.transform.childCount - 1) * cw;
		if(endX < minx) {
			endX = minx;
		}
	}

	void OnDragStart() {
		beginX = panel.transform.localPosition.x;
		isMoving = true;
		isAligned = false;
	}
}
