/// <summary>
/// Window placement values: Default, nine two-letter positions and HeightPlus, numbered 0 to 10.
/// </summary>
public enum WindowPosition {
	Default,
	TL,
	TC,
	TR,
	ML,
	MC,
	MR,
	BL,
	BC,
	BR,
	HeightPlus,
}
