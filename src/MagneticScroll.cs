/*
 * Snaps a grid inside a ScrollRect to the nearest cell once a flick slows down, and can also move
 * it by whole cells on request. Event watches scroll changes and calls CalcPos to pick a target.
 * Update eases the grid's RectTransform toward that target over move_time, and SetTargetPos ends
 * the move and reports the cell index. end_time of zero means no move is running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 自力では抜けられそうもない程慣性の大きなスクロールを無理矢理抜け出させる処理
/// </summary>
public class MagneticScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	RectTransform rc;
	Vector2 upPos = Vector2.zero;
	Vector2 targetPos = Vector2.zero;
	float end_time = 0f;
	public float move_time = 0.3f;		// クリックで移動する時間
	public float limit_velocity = 200f;	// 指を離した後にこの速度未満になったら移動する

	GridLayoutGroup grid;
	ScrollRect scroll;
	bool up = false;
	bool down = false;

	public System.Action<int,int> move_complete = null;

	void Awake ()
	{
		scroll = gameObject.GetComponent<ScrollRect> ();
		if (scroll == null) {
			// スクロールコンポーネントがない
			Destroy (this);
			return;
		}
		scroll.onValueChanged.AddListener (Event);
		grid = gameObject.GetComponentInChildren<GridLayoutGroup> ();
		if (grid == null) {
			// GridLayoutGroupがない
			Destroy (this);
			return;
		}
		rc = grid.GetComponent<RectTransform> ();
	}
	
	public void OnPointerDown (PointerEventData eventData)
	{
		down = true;
		up = false;
		// Touching again cancels any move in progress.
		upPos = targetPos = Vector2.zero;
		end_time = 0f;
	}
	public void OnPointerUp (PointerEventData eventData)
	{
		down = false;
		up = true;
	}
	/// <summary>
	/// ターゲット計算
	/// </summary>
	void CalcPos(int x = 0, int y = 0)
	{
		up = false;
		// ボタンを離した位置
		upPos = rc.anchoredPosition;
		// 最も近い位置を探す
		Vector2 n = new Vector2((int)(upPos.x / grid.cellSize.x), (int)(upPos.y / grid.cellSize.y));
		// 割って得られた余りの長さから隣へ移動するかを決る
		Vector2 d = new Vector2(upPos.x % grid.cellSize.x, upPos.y % grid.cellSize.y);
		if(Mathf.Abs(d.x) > grid.cellSize.x * 0.5f) {
			n.x += (d.x < 0f) ? -1 : 1;
		}
		if(Mathf.Abs(d.y) > grid.cellSize.y * 0.5f) {
			n.y += (d.y < 0f) ? -1 : 1;
		}
		n.x += x;
		n.y += y;

		// ターゲット位置
		targetPos = new Vector2 (n.x * grid.cellSize.x, n.y * grid.cellSize.y);
		// ストップする時間
		end_time = Time.time + move_time;
	}

	void Update ()
	{
		// grid is control or not moving
		if (rc == null || end_time == 0f) {
			return;
		}

		// 移動完了
		if (end_time <= Time.time) {
			SetTargetPos ();
			return;
		}

		// Cubic ease-out: f is 0 at the start, 0.875 at the halfway point and 1 at the end.
		float f = 1f - Mathf.Pow ((end_time - Time.time) / move_time, 3);
		rc.anchoredPosition = Vector2.Lerp (upPos, targetPos, f);
	}
	void SetTargetPos ()
	{
		end_time = 0f;
		rc.anchoredPosition = targetPos;
		up = false;
		if(move_complete != null){
			// Dividing by the negated cell size turns a target of -300 with 100-wide cells into
			// index 3, matching the sign flip in ToMove.
			move_complete((int)(targetPos.x / -grid.cellSize.x), (int)(targetPos.y / -grid.cellSize.y) );
		}
	}

	/// <summary>
	/// 座標が変更された
	/// </summary>
	public void Event (Vector2 pos)
	{
		if (down) {
			// 入力中
			return;
		}
		if (!up) {
			if (scroll.velocity.magnitude > limit_velocity) {
				// 入力を離した最初のEvent
				up = true;
			}
		}

		if (up) {
			// CalcPos clears up, so this runs once per release unless velocity rises above the
			// limit again.
			if (scroll.velocity.magnitude <= limit_velocity) {
				// 感性をセット
				scroll.velocity = Vector2.zero;
				CalcPos ();
			}
		}
	}

	public void ToMove(int x, int y, bool immediate = false)
	{
		// Indices are negated to match SetTargetPos; without immediate, Update animates the move.
		CalcPos (-x, -y);
		if (immediate) {
			SetTargetPos ();
		}
	}
}
