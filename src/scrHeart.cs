using System;

public class scrHeart : Entity
{
	public void ChangeSprite(string spriteName)
	{
		throw new NotImplementedException("gap");
	}

	public void SetMisses(float misses)
	{
		throw new NotImplementedException("gap");
	}

	public void QuickInfect()
	{
		throw new NotImplementedException("gap");
	}

	public void InfectAnimation()
	{
		throw new NotImplementedException("gap");
	}

	public void Reset()
	{
		throw new NotImplementedException("gap");
	}

	public void DoFinalCrack()
	{
		throw new NotImplementedException("gap");
	}
}
