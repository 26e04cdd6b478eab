// Stand-in for Unity's LayerMask and the project's layer names: one fixed table of layer indices (Unity's built-in
// layers, then every other layer name that src/ uses).
namespace UnityEngine
{
    public struct LayerMask
    {
        // The one table of layer names. 0-5 are Unity's built-in layers. The game's own layers start at 8;
        // "Toys" is 10 because Interactable.ToyLayer sets layer 10 and reads its name back as "Toys".
        // Indices that src/ writes as bare numbers (15, 17, 19, 23, 25, 28, 29) are left unnamed so that no
        // name here gives them a meaning the scripts may not intend.
        static readonly string[] names =
        {
            "Default",          // 0
            "TransparentFX",    // 1
            "Ignore Raycast",   // 2
            "",                 // 3
            "Water",            // 4
            "UI",               // 5
            "",                 // 6
            "",                 // 7
            "KinChar",          // 8
            "HandGrabber",      // 9
            "Toys",             // 10
            "HandInteractable", // 11
            "gun",              // 12
            "cableCol",         // 13
            "nonCol",           // 14
            "",                 // 15
            "Ragdoll",          // 16
            "",                 // 17
            "duck",             // 18
            "",                 // 19
            "tree",             // 20
            "truck",            // 21
            "SecretGlow",       // 22
        };

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask layerMask)
        {
            return layerMask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        /// <summary>The layer's index, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == layerName)
                    return i;
            return -1;
        }

        /// <summary>The layer's name, or "" for an unnamed layer.</summary>
        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        /// <summary>A mask with the bits of the named layers; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                    result |= 1 << layer;
            }
            return result;
        }
    }
}
