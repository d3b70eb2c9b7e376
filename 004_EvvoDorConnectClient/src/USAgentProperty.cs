namespace EvvoDor.Connect.Client
{
	/// <summary>
	/// Represents a mutator which defines the access level for any properties exposed to callers.
	/// </summary>
	internal enum USAgentProperty
	{
		/// <summary>
		/// Gets or property value for the user ID associated with a notification agent.
		/// </summary>
		USP_USER_ID = 0,
	}
}
