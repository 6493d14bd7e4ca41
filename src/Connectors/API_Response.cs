namespace BelteLor.Connectors
{
    /// <summary>
    /// Plain field names so Newtonsoft.Json fills them from the reply.
    /// </summary>
    class API_Response    {
        public string status;
        /// <summary>
        /// Elements stay untyped objects; callers must cast each one.
        /// </summary>
        public object[] data;
        public object[] color;
        public object[] waregroup;
    }
}
