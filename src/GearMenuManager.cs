using UnityEngine;

/// <summary>
/// Gear screen: a cursor on one MenuOption row. Up and down move it, left and right browse the row,
/// Return equips the browsed item or, on the play row, starts the game in the mode saved by the row.
/// </summary>
public class GearMenuManager : MonoBehaviour {

	public MenuOption current;
	public ItemDetailView detailView;

	private float moveThreshold = 0.6f;
	private float resetThreshold = 0.2f;
	private float analogTimerMax = 0.3f;
	private float analogTimer;

	private ItemSelection[] rows;

	void Start () {
		rows = FindObjectsOfType<ItemSelection>();
		foreach (ItemSelection row in rows) {
			if (!row.playButton) {
				ShowModel(row);
			}
		}
		ShowDetail();
	}

	void Update () {
		MenuOption next = null;
		analogTimer -= Time.deltaTime;
		if (Input.GetKeyDown(KeyCode.UpArrow) || (Input.GetAxisRaw("Vertical") > moveThreshold && analogTimer < 0)) {
			next = current.up;
			analogTimer = analogTimerMax;
		} else if (Input.GetKeyDown(KeyCode.DownArrow) || (Input.GetAxisRaw("Vertical") < -moveThreshold && analogTimer < 0)) {
			next = current.down;
			analogTimer = analogTimerMax;
		}
		if (Input.GetAxisRaw("Vertical") > -resetThreshold && Input.GetAxisRaw("Vertical") < resetThreshold) {
			analogTimer = 0;
		}

		// A touch on another row's buttons moves the cursor there first.
		foreach (ItemSelection row in rows) {
			if (row.leftButton.ButtonReleased || row.rightButton.ButtonReleased || row.GetComponent<TouchButton>().ButtonReleased) {
				next = row.GetComponent<MenuOption>();
			}
		}

		if (next != null && next != current) {
			current.GetComponent<ItemSelection>().FocusSelectedItem();
			current = next;
			ShowDetail();
		}

		ItemSelection selection = current.GetComponent<ItemSelection>();
		if (Input.GetKeyDown(KeyCode.LeftArrow) || selection.leftButton.ButtonReleased) {
			selection.MoveLeft();
			ShowDetail();
		} else if (Input.GetKeyDown(KeyCode.RightArrow) || selection.rightButton.ButtonReleased) {
			selection.MoveRight();
			ShowDetail();
		} else if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Run1") || Input.GetButtonDown("KRun1") || selection.GetComponent<TouchButton>().ButtonReleased) {
			if (selection.playButton) {
				Application.LoadLevel("TestScene");
			} else if (selection.SelectCurrentItem()) {
				ShowModel(selection);
			}
		}
	}

	/// <summary>
	/// The equipped label shows when the ally wears the browsed item, except the starter (id 0),
	/// which both may share. The play row shows none.
	/// </summary>
	void ShowDetail() {
		ItemSelection selection = current.GetComponent<ItemSelection>();
		Item item = selection.GetTargetItem();
		detailView.equippedText.renderer.enabled = false;
		detailView.DisplayItem(item, selection.playerNumber, item == selection.CurrentAllyItem() && item.id != 0);
	}

	void ShowModel(ItemSelection selection) {
		foreach (ItemModelView model in FindObjectsOfType<ItemModelView>()) {
			if (model.playerNumber == selection.playerNumber) {
				model.DisplayItem(selection.GetTargetItem());
			}
		}
	}
}
