// Stand-in for Final IK (RootMotion.FinalIK): the solver of a FullBodyBipedIK, holding one IKEffector per effector.
namespace RootMotion.FinalIK
{
    public class IKSolverFullBodyBiped
    {
        public IKEffector bodyEffector = new IKEffector();
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKEffector leftFootEffector = new IKEffector();
        public IKEffector rightFootEffector = new IKEffector();

        public IKEffector GetEffector(FullBodyBipedEffector effector)
        {
            switch (effector)
            {
                case FullBodyBipedEffector.LeftHand:
                    return leftHandEffector;
                case FullBodyBipedEffector.RightHand:
                    return rightHandEffector;
                case FullBodyBipedEffector.LeftFoot:
                    return leftFootEffector;
                case FullBodyBipedEffector.RightFoot:
                    return rightFootEffector;
                // An enum value outside the list also gets the body effector in this stub; Final
                // IK returns null there.
                default:
                    return bodyEffector;
            }
        }
    }
}
