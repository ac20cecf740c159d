// Stand-in for Unity's UI, TextMesh Pro and Cinemachine packages (not their code): the fields that
// src/ sets. Nothing is drawn: the start prints them.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount = 1f;
    }

    public class Button : Component
    {
    }

    public class Toggle : Component
    {
        public bool isOn;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace Cinemachine
{
    public class CinemachineConfiner : UnityEngine.Component
    {
        public UnityEngine.Collider2D m_BoundingShape2D;
    }
}
