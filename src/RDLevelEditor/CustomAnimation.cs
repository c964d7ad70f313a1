using System;
using UnityEngine;

namespace RDLevelEditor
{
	public class CustomAnimation : MonoBehaviour
	{
		public class Clip
		{
			public string name;
		}

		public float pivotX;
		public float pivotY;
		public Clip currentClip;
		public CustomAnimationData data;

		public void UpdateMesh()
		{
			throw new NotImplementedException("gap");
		}
	}
}
