using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace RDLevelEditor
{
	public class SpinningRows : MonoBehaviour
	{
		public class RowData
		{
			public void Rotate(float angle, float duration, Ease ease)
			{
				throw new NotImplementedException("gap");
			}

			public void SetConstantRotation(float speed, float duration, Ease ease)
			{
				throw new NotImplementedException("gap");
			}

			public void SetWavyAmpltiude(float amplitude, float duration, Ease ease)
			{
				throw new NotImplementedException("gap");
			}

			public void SetWavyFrequency(float frequency, float duration, Ease ease)
			{
				throw new NotImplementedException("gap");
			}
		}

		public RowEntity mainRow;
		public Dictionary<RowEntity, RowData> spinningRows = new Dictionary<RowEntity, RowData>();

		public SpinningRows Setup(RowEntity row)
		{
			throw new NotImplementedException("gap");
		}

		public void Connect(RowEntity row)
		{
			throw new NotImplementedException("gap");
		}

		public void Disconnect(RowEntity row)
		{
			throw new NotImplementedException("gap");
		}

		public void Merge(RowEntity row, bool doEffects)
		{
			throw new NotImplementedException("gap");
		}

		public void Split(RowEntity row)
		{
			throw new NotImplementedException("gap");
		}
	}
}
