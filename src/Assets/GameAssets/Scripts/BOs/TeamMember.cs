/*
 * Holds a team member's name, batting order and integer type as plain properties on a component.
 */
using UnityEngine;

namespace Assets.GameAssets.Scripts.BOs
{
    public class TeamMember : MonoBehaviour
    {
        #region "Properties"

        public string memberName { get; set; }
        public int battingOrder { get; set; }
        public int type { get; set; }

        #endregion 
    }
}
