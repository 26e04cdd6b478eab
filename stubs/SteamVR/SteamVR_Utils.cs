// Stand-in for SteamVR (SteamVR_Utils): the rigid transform (position and rotation) used for poses.
using UnityEngine;
using Valve.VR;

public static class SteamVR_Utils
{
    public struct RigidTransform
    {
        public Vector3 pos;
        public Quaternion rot;

        public RigidTransform(Vector3 pos, Quaternion rot)
        {
            this.pos = pos;
            this.rot = rot;
        }

        // The world pose of t.
        public RigidTransform(Transform t)
        {
            pos = t.position;
            rot = t.rotation;
        }

        // The pose of `to` seen from `from`.
        public RigidTransform(Transform from, Transform to)
        {
            Quaternion inverse = Quaternion.Inverse(from.rotation);
            rot = inverse * to.rotation;
            pos = inverse * (to.position - from.position);
        }

        public RigidTransform GetInverse()
        {
            Quaternion inverse = Quaternion.Inverse(rot);
            return new RigidTransform(-(inverse * pos), inverse);
        }

        public static Vector3 operator *(RigidTransform t, Vector3 v)
        {
            return t.rot * v + t.pos;
        }

        // OpenVR is right-handed: the z axis is flipped relative to Unity's.
        public HmdMatrix34_t ToHmdMatrix34()
        {
            Vector3 x = rot * Vector3.right;
            Vector3 y = rot * Vector3.up;
            Vector3 z = rot * Vector3.forward;
            HmdMatrix34_t m = new HmdMatrix34_t();
            m.m0 = x.x;
            m.m1 = y.x;
            m.m2 = -z.x;
            m.m3 = pos.x;
            m.m4 = x.y;
            m.m5 = y.y;
            m.m6 = -z.y;
            m.m7 = pos.y;
            m.m8 = -x.z;
            m.m9 = -y.z;
            m.m10 = z.z;
            m.m11 = -pos.z;
            return m;
        }
    }
}
