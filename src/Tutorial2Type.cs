/// <summary>
/// Steps of the second tutorial, in order from 0; the number is also the animator state.
/// </summary>
public enum Tutorial2Type
{
	T201,
	T202,
	T203,
	T204,
	T205,
	T206,
	T207,
	T208,
	T209,
	T210,
	T211,
	T212,
	T213,
	T214,
	T215,
	T216,
	T217,
	T218,
	T219,
	T220,
	T221,
	T222,
	T223
}
