// Stand-in for Final IK (RootMotion.FinalIK): names the effectors of a FullBodyBipedIK solver.
namespace RootMotion.FinalIK
{
    public enum FullBodyBipedEffector
    {
        Body,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot
    }
}
