using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Sits on the terrain and keeps the tags of the objects touching it.
    /// </summary>
    public class AGXCollisionWithTerrain : MonoBehaviour
    {
        private readonly List<string> tags = new List<string>();

        public bool inContact => tags.Count > 0;

        public bool ListHasTag(string tag) => tags.Contains(tag);

        private void OnCollisionEnter(Collision collision)
        {
            tags.Add(collision.gameObject.tag);
        }

        private void OnCollisionExit(Collision collision)
        {
            tags.Remove(collision.gameObject.tag);
        }
    }
}
