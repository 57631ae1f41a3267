/*
 * Shakes only vertically: it overrides CameraShake's offset with zero x.
 */
using UnityEngine;

// 只在竖直方向震动
public class CameraShakeY : CameraShake
{
		protected override Vector3 GetOffset ()
		{
				return new Vector3 (0, Random.Range (-amplitude, amplitude), 0);
		}
}
