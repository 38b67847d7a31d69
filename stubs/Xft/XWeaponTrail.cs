// Stand-in for the weapon-trail asset: keeps its colour and whether it is on; draws nothing.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		public Color MyColor = Color.white;
		public bool IsActive;

		public void Activate() { IsActive = true; }
		public void Deactivate() { IsActive = false; }
	}
}
