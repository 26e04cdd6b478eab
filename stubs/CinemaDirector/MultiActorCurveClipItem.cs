// Stand-in for CinemaDirector's MultiActorCurveClipItem: CutsceneItem (in src/) only casts itself to it and reads its
// Length, in the editor; this assembly cannot derive from a src/ class, so it is the shape that caller reads.
namespace CinemaDirector
{
    public interface MultiActorCurveClipItem
    {
        float Length { get; }
    }
}
