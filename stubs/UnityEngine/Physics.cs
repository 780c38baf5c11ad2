// A plain stand-in for the Unity engine, written from this game's calls: box colliders and the player's character controller.
using System;
using System.Linq;

namespace UnityEngine
{
    // A unit cube scaled by its transform's localScale, centred on its localPosition.
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        internal bool Overlaps(Vector3 centre, Vector3 size, bool inY = true)
        {
            Vector3 position = transform.localPosition, scale = transform.localScale;
            return Math.Abs(centre.x - position.x) * 2 < size.x + scale.x
                && Math.Abs(centre.z - position.z) * 2 < size.z + scale.z
                && (!inY || Math.Abs(centre.y - position.y) * 2 < size.y + scale.y);
        }
    }

    // A box 1 wide, 2 high and 1 deep centred on its transform.
    public class CharacterController : Component
    {
        static readonly Vector3 size = new Vector3(1f, 2f, 1f);

        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 from = transform.localPosition, to = from + motion;
            Collider[] colliders = FindObjectsOfType<Collider>();
            isGrounded = false;
            if (motion.y <= 0)
                foreach (Collider solid in colliders.Where(c => !c.isTrigger))
                {
                    float top = solid.transform.localPosition.y + solid.transform.localScale.y / 2;
                    // a little leeway, as a float position put on a face may read back a hair below it
                    if (from.y - size.y / 2 >= top - 1e-4f && to.y - size.y / 2 <= top && solid.Overlaps(to, size, inY: false))
                    {
                        to.y = top + size.y / 2;
                        isGrounded = true;
                    }
                }
            transform.localPosition = to;
            foreach (Collider trigger in colliders.Where(c => c.isTrigger && c.Overlaps(to, size) && !c.Overlaps(from, size)))
                foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
                    script.Send("OnTriggerEnter", trigger);
        }
    }
}
