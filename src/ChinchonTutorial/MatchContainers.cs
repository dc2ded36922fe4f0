/*
 * Same two-Transform pair as the Chinchon version, declared separately for the tutorial namespace.
 */
using UnityEngine;

namespace ChinchonTutorial
{
    internal struct MatchContainers
	{
		public Transform Matchs1;
		public Transform Matchs2;
	}
}
