// Stand-in for Unity's rendering components (Camera with ScreenToWorldPoint, Canvas, Sprite, SpriteRenderer, TrailRenderer, LineRenderer,
// ParticleSystem): they keep the values the game sets; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // Orthographic: the screen's height spans twice orthographicSize around the camera; z is the distance in front of it.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Component
    {
        // Seconds a trail point lives; 0 clears the trail.
        public float time = 5f;
    }

    public class LineRenderer : Component
    {
        private Vector3[] m_Positions = new Vector3[0];

        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                Vector3[] p = new Vector3[value < 0 ? 0 : value];
                System.Array.Copy(m_Positions, p, System.Math.Min(p.Length, m_Positions.Length));
                m_Positions = p;
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds: " + index);
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds: " + index);
                return Vector3.zero;
            }
            return m_Positions[index];
        }
    }

    public class ParticleSystem : Component
    {
    }
}
