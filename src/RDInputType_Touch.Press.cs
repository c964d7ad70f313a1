public partial class RDInputType_Touch
{
	/// <summary>
	/// WentDown and WentUp ask whether the touch started or ended this frame; any other state asks
	/// whether the touch is held.
	/// </summary>
	public override bool Press(RDButtonState state)
	{
		switch (state)
		{
			case RDButtonState.WentDown:
				return this.GetTouchDown(this.schemeIndex);
			case RDButtonState.WentUp:
				return this.GetTouchUp(this.schemeIndex);
			default:
				return this.GetTouch(this.schemeIndex);
		}
	}
}
