/*
 * Start options: on start, on trigger, on trigger stay with button down, or none.
 */
namespace CinemaDirector
{
	public enum StartMethod
	{
		OnStart,
		OnTrigger,
		OnTriggerStayAndButtonDown,
		None
	}
}
