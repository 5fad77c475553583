// Stands in for the Unity engine: UnityEngine.WWWForm, url-encoded fields.
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0)
            {
                m_Body.Append('&');
            }
            m_Body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
    }
}
