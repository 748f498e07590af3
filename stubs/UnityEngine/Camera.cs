// Stand-in for UnityEngine.Camera: an orthographic camera filling the screen, looking along its transform's +z.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_NearClipPlane = 0.3f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float aspect => (float)Screen.width / Screen.height;

        // Screen pixels (x, y) and z = distance in front of the camera → world.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Orthographic math is used even when orthographic is false; Unity uses a perspective
            // projection with field of view in that case, here and in WorldToScreenPoint.
            float h = m_OrthographicSize, w = h * aspect;
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3((local.x / w + 1f) / 2f * Screen.width, (local.y / h + 1f) / 2f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, m_NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
