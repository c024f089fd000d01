namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Messages to the user and questions put to the user.
    /// </summary>
    public interface IMessenger
    {
        void BroadcastMessage(string format, params object[] args);

        void BroadcastFailure(string message);

        bool AskQuestion(string format, params object[] args);

        /// <summary>
        /// The index of the option chosen, or null when the question was dismissed.
        /// </summary>
        int? AskMultipleChoice(string question, string[] options);
    }
}
