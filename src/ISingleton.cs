/// <summary>
/// A plain (non-Unity) singleton: Instant creates the one object on first use.
/// </summary>
public class ISingleton<T> where T : class, new() {

	private static T m_Instant;

	public static T Instant
	{
		get
		{
			if (m_Instant == null)
			{
				m_Instant = new T();
			}
			return m_Instant;
		}
	}
}
