/// <summary>
/// Base input scheme. Each query asks whether a control is in the given button state for the scheme
/// at schemeIndex. Every query answers false until a subclass overrides it, so a control a scheme
/// does not map never fires.
/// </summary>
public class RDInputType
{
	public int schemeIndex;

	public virtual bool Main(RDButtonState state) => false;

	public virtual bool Press(RDButtonState state) => false;

	public virtual bool Left(RDButtonState state) => false;

	public virtual bool Right(RDButtonState state) => false;

	public virtual bool Up(RDButtonState state) => false;

	public virtual bool Down(RDButtonState state) => false;

	public virtual bool Cancel(RDButtonState state) => false;

	public virtual bool FinerControl(RDButtonState state) => false;

	public virtual bool FaceLeft(RDButtonState state) => false;

	public virtual bool FaceUp(RDButtonState state) => false;

	public virtual bool Skip() => false;

	public virtual bool Restart() => false;

	public virtual bool Quit() => false;
}
