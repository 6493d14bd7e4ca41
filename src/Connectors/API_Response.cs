namespace BelteLor.Connectors
{
    /// <summary>
    /// Plain field names so Newtonsoft.Json fills them from the reply.
    /// </summary>
    class API_Response    {
        public string status;
        /// <summary>
        /// Elements are dynamic, so callers read their members by name and cast each value.
        /// </summary>
        public dynamic[] data;
        public dynamic[] color;
        public dynamic[] waregroup;
    }
}
