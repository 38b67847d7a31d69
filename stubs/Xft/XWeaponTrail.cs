// Stand-in for the weapon-trail asset: keeps its colour; draws nothing.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		public Color MyColor = Color.white;

		public void Activate() { }
		public void Deactivate() { }
	}
}
