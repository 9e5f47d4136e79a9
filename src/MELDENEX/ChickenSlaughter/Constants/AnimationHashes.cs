/*
 * Exposes Animator hashes for the run, block, attack and super attack names. Each hash is computed
 * with Animator.StringToHash on first access and cached in a static field.
 */
using UnityEngine;

namespace MELDENEX.ChickenSlaughter.Constants
{
    public static class AnimationHashes
    {
        public static int Run
        {
            get
            {
                return GetHash("Run", ref s_run);
            }
        }

        public static int Block
        {
            get
            {
                return GetHash("Block", ref s_block);
            }
        }

        public static int Attack
        {
            get
            {
                return GetHash("Attack", ref s_attack);
            }
        }

        public static int SuperAttack
        {
            get
            {
                return GetHash("SuperAttack", ref s_superAttack);
            }
        }

        /// <summary>
        /// -1 marks a cache field not yet filled; the ref parameter lets one helper fill any of
        /// them.
        /// </summary>
        private static int GetHash(string name, ref int hash)
        {
            if (hash == -1)
            {
                hash = Animator.StringToHash(name);
            }
            return hash;
        }

        private static int s_run = -1;
        private static int s_block = -1;
        private static int s_attack = -1;
        private static int s_superAttack = -1;
    }
}
