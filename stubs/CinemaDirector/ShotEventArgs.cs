// Stand-in for Cinema Director (CinemaDirector): the arguments of ShotTrack's ShotBegins/ShotEnds events.
using System;

namespace CinemaDirector
{
    public class ShotEventArgs : EventArgs
    {
        public CinemaGlobalAction shot;

        public ShotEventArgs(CinemaGlobalAction shot)
        {
            this.shot = shot;
        }
    }
}
