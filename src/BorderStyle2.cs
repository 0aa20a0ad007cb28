/// <summary>
/// How BevelControl draws its edge: Lowered puts the shadow colour first, any other style swaps the two.
/// </summary>
public enum BorderStyle2
{
	Lowered,
	Flat
}
