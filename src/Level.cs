public enum Level
{
	None,
	InsomniacHard,
	AthleteTherapy,
	BeansHopper,
	RhythmWeightlifter,
	Montage,
	Montage2,
	OrientalInsomniac,
	OrientalTechno,
	GongXi,
	Halloween,
	SongOfTheSea,
	Boss2
}
