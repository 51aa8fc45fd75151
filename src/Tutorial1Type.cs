/// <summary>
/// Steps of the first tutorial, in order from 0; the number is also the animator state.
/// </summary>
public enum Tutorial1Type
{
	T101,
	T102,
	T103,
	T104,
	T105,
	T106,
	T107,
	T108,
	T109,
	T110,
	T111,
	T112,
	T113,
	T114,
	T115,
	T116,
	T117,
	T118,
	T119,
	T120,
	T121,
	T122,
	T123
}
