/*
 * Two delegate signatures for shot begin and shot end, both carrying ShotEventArgs.
 */
namespace CinemaDirector
{
	public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);
	public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);
}
