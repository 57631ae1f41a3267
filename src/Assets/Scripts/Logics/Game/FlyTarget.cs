/*
 * While the game is playing, moves its object toward or away from target each frame. Once it gets
 * close enough or far enough in x, it hides the object, puts it back at the stored local position
 * and disables itself. StartPlay sets that position and the direction.
 */
using UnityEngine;

// 飞向目标, 到达后隐藏并回到原位
public class FlyTarget : MonoBehaviour
{
		public Transform target;
		private Vector3 originLocalPos;
		private bool bForward;
		private float speed = 5.0f;

		public void StartPlay (Vector3 pos, bool isForward)
		{
				originLocalPos = pos;
				bForward = isForward;
		}

		void Update ()
		{
				if (!GameManager.instance.IsPlaying ()) {
						return;
				}
				Vector3 direction = (target.position - gameObject.transform.position).normalized;
				// The step is 5 units per frame with no deltaTime, so the speed per second follows
				// the frame rate.
				gameObject.transform.position += (bForward ? direction : -direction) * speed;
				float distance = Mathf.Abs (gameObject.transform.position.x - target.position.x);
				// Only the x gap counts: when flying forward it stops once the gap is under 8;
				// when flying away it stops once the gap passes 100.
				if (distance < 8.0f || distance > 100.0f) {
						gameObject.SetActive (false);
						gameObject.transform.localPosition = originLocalPos;
						// With the component off, Update no longer runs, so reactivating the
						// object alone does not move it again.
						enabled = false;
				}
		}
}
