/*
 * A Beat that also keeps a list of other BeatOneshot instances, subdivBuddies.
 */
using System.Collections.Generic;

public class BeatOneshot : Beat
{
	public List<BeatOneshot> subdivBuddies;
}
