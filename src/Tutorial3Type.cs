/// <summary>
/// Steps of the third tutorial, in order from 0; the number is also the animator state.
/// </summary>
public enum Tutorial3Type
{
	T301,
	T302,
	T303,
	T304,
	T305,
	T306,
	T307,
	T308,
	T309,
	T310,
	T311,
	T312,
	T313,
	T314,
	T315,
	T316,
	T317,
	T318,
	T319,
	T320,
	T321,
	T322,
	T323,
	T324,
	T325,
	T326,
	T327
}
