namespace TelbeLor.Helpers
{
    /// <summary>
    /// The outcome of a call: whether it worked, a message for the user and its result.
    /// </summary>
    public class MessagingHelper<T>
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public T Obj { get; set; }
    }
}
