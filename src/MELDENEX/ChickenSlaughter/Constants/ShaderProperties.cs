/*
 * Caches the shader property id for _Blink, fetching it with Shader.PropertyToID on first use; -1
 * means not yet fetched.
 */
using UnityEngine;

namespace MELDENEX.ChickenSlaughter.Constants
{
    public static class ShaderProperties
    {
        public static int Blink
        {
            get
            {
                return GetHash("_Blink", ref s_blink);
            }
        }

        private static int GetHash(string name, ref int hash)
        {
            if (hash == -1)
            {
                hash = Shader.PropertyToID(name);
            }
            return hash;
        }

        private static int s_blink = -1;
    }
}
