// Stand-in for DOTween (DG.Tweening): src/ only imports the namespace (`using DG.Tweening;` in six files) and
// calls nothing from it, so this holds just the namespace.
namespace DG.Tweening
{
    // The namespace needs one type to exist; src/ calls nothing on it.
    public static class DOTween
    {
    }
}
