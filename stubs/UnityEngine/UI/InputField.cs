// Stand-in for the engine (UnityEngine.UI): a text input field keeps its text and content type.
namespace UnityEngine.UI
{
    public partial class InputField : MonoBehaviour
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public ContentType contentType { get; set; }

        public enum ContentType
        {
            Standard,
            IntegerNumber
        }
    }
}
