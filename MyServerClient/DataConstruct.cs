/*
 * Plain data carriers that JsonUtility serializes to and from JSON, with the public field names as
 * keys. NOISE and SIGN hold the per-message nonce and signature.
 */
namespace MyServerClient
{
    public struct MySocketRequest
    {
        public int REQUEST_ID;
        public string REQUEST_CONTENT;

        public string NOISE;
        public string SIGN;
    }

    public struct MessageRequestFormat
    {
        public int REQUEST_ID;
        public string REQUEST_CONTENT;
    }

    public struct MySocketResponse
    {
        public int RESPONSE_ID;
        public string RESPONSE_CONTENT;

        public string NOISE;
        public string SIGN;
    }
}
