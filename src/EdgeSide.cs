/// <summary>
/// Where BevelControl draws its edge.
/// </summary>
public enum EdgeSide
{
	None,
	All,
	Frame,
	Top,
	Bottom,
	Left,
	Right
}
