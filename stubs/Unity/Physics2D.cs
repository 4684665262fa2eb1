// Unity エンジンの代役: 2D 物理のうちトリガーの部分。箱どうしが重なり始め・離れたときに OnTriggerEnter2D / Exit2D を両方に送る
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    internal static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => touching.Clear();

        static bool Live(Collider2D c) => !c.gameObject.asset && !c.destroyed && !c.pendingDestroy && c.enabled && c.gameObject.activeInHierarchy;

        // 同じキャラクター (自分、親、子) の箱は一つの剛体のように互いに当たらない
        static bool SameBody(GameObject a, GameObject b) =>
            a == b || a.transform.parent == b.transform || b.transform.parent == a.transform;

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            Vector2 ca = (Vector2)a.transform.position + new Vector2(a.offset.x * sa.x, a.offset.y * sa.y);
            Vector2 cb = (Vector2)b.transform.position + new Vector2(b.offset.x * sb.x, b.offset.y * sb.y);
            float hx = (Mathf.Abs(a.Size.x * sa.x) + Mathf.Abs(b.Size.x * sb.x)) / 2;
            float hy = (Mathf.Abs(a.Size.y * sa.y) + Mathf.Abs(b.Size.y * sb.y)) / 2;
            // Boxes ignore the transform's rotation here, while Unity's BoxCollider2D turns with
            // the object's z rotation.
            return Mathf.Abs(ca.x - cb.x) < hx - 1e-4f && Mathf.Abs(ca.y - cb.y) < hy - 1e-4f;
        }

        internal static void Step()
        {
            List<Collider2D> all = Engine.Objects.SelectMany(g => g.components.OfType<Collider2D>()).Where(Live).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Unity sends trigger messages only if one of the pair has a Rigidbody2D; this
                    // stub needs none and instead skips pairs on one object or on a parent and its
                    // child.
                    if ((a.isTrigger || b.isTrigger) && !SameBody(a.gameObject, b.gameObject) && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Send(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList()) Send(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Deliver(pair.a.gameObject, message, pair.b);
            Deliver(pair.b.gameObject, message, pair.a);
        }

        static void Deliver(GameObject target, string message, Collider2D other)
        {
            foreach (MonoBehaviour m in target.components.OfType<MonoBehaviour>().ToList())
                Engine.CallWith(m, message, other);
        }
    }
}
