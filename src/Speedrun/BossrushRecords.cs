/*
 * Holds a record text control; enabling it takes no action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.BelnoFen.Scripts.Speedrun
{
    public class BossrushRecords : MonoBehaviour
    {
        public Text recordText;
        private void OnEnable()
        {
        }
    }
}
