/*
 * Deactivates its own object when a 2D trigger touches an object named "sandnewC".
 */
using System;
using UnityEngine;

public class sandNCCollider : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.name.Equals("sandnewC"))
		{
			base.gameObject.SetActive(false);
		}
	}
}
