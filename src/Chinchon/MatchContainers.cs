/*
 * Pairs two Transform references, Matchs1 and Matchs2, as one value inside the Chinchon namespace.
 */
using UnityEngine;

namespace Chinchon
{
    internal struct MatchContainers
    {
        public Transform Matchs1;
        public Transform Matchs2;
    }
}
