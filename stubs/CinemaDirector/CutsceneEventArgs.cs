// Stand-in for Cinema Director (CinemaDirector): the arguments of a Cutscene's events; src names the type only.
using System;

namespace CinemaDirector
{
    public class CutsceneEventArgs : EventArgs
    {
    }
}
