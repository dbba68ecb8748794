/*
 * Looks up the Camera and Image on its own object once, caching each and calling GetComponent
 * again only while the cached field is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RM
{
    /// <summary>
    /// A MonoBehaviour with cached getters for the components on its object.
    /// </summary>
    public class EditorUpdateBehaviour : MonoBehaviour
    {
        private Camera _Camera;
        private Image _Image;

        public Camera _camera
        {
            get
            {
                // Unity's null check counts a destroyed component as null, so it is fetched again.
                if (_Camera == null)
                {
                    _Camera = GetComponent<Camera>();
                }
                return _Camera;
            }
        }

        public Image _image
        {
            get
            {
                if (_Image == null)
                {
                    _Image = GetComponent<Image>();
                }
                return _Image;
            }
        }
    }
}
