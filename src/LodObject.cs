using System.Collections;
using LeopotamGroup.Common;
using UnityEngine;

/// <summary>
/// Переключение NPC по дистанции: original (полная модель) → lod (упрощённая меш) → billboard (Impostor).
/// </summary>
public class LodObject : MonoBehaviour
{
	public Transform original;
	public Transform lod;
	public Transform billboard;

	Impostor impostor;

	void Start()
	{
		// Until the first check only the billboard is visible.
		original.gameObject.SetActive(false);
		lod.gameObject.SetActive(false);

		if (billboard != null)
		{
			impostor = billboard.GetComponent<Impostor>();
			billboard.gameObject.SetActive(true);
		}

		StartCoroutine(Execute());
	}

	IEnumerator Execute()
	{
		Transform player = null;

		while (true)
		{
			// пока нет игрока – ждём, чтобы не дёргать PlayerManager каждый кадр
			if (player == null)
			{
				// Even once found, the first distance check waits one more second.
				player = UnitySingleton<PlayerManager>.Instance.CachedTransform;
				yield return new WaitForSeconds(1);
				continue;
			}

			float dist = Vector3.Distance(player.position, transform.position);

			// 🔹 слишком близко – работает только original
			if (dist < GlobalParams.LODSettings.LOD_Distance)
			{
				lod.gameObject.SetActive(false);
				billboard.gameObject.SetActive(false);
				original.gameObject.SetActive(true);
			}
			// 🔹 средняя дистанция – LOD меш
			else if (dist < GlobalParams.LODSettings.LOD_Billboard)
			{
				original.gameObject.SetActive(false);
				billboard.gameObject.SetActive(false);
				lod.gameObject.SetActive(true);
			}
			// 🔹 далеко – Billboard (импостор с 360° сменой кадров)
			else
			{
				original.gameObject.SetActive(false);
				lod.gameObject.SetActive(false);
				billboard.gameObject.SetActive(true);

				// направление от игрока к объекту, проекция на горизонтальную плоскость
				Vector3 dir = (transform.position - player.position);
				// Height is dropped so the frame depends only on horizontal direction, while dist
				// above still counts height.
				dir.y = 0;
				dir.Normalize();

				// вычисляем угол до объекта относительно "лицевой" зоны билборда
				float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
				if (angle < 0)
				{
					angle = 360 + angle;
				}

				// The angle runs from 0 up to 360 as dir turns from +Z through +X, -Z and -X. For
				// example, dir -X gives 270, which with 8 billboards_count is frame 6.
				impostor.frame = Mathf.FloorToInt(angle * impostor.billboards_count / 360f);
			}

			// ⏱️ чем дальше, тем реже делаем проверки (экономия CPU)
			yield return new WaitForSeconds(Mathf.Clamp(dist * 0.01f, 1, 120));
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}
}
