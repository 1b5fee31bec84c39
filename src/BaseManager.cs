/// <summary>
/// A service that ServicesFramework creates and initialises.
/// </summary>
public abstract class BaseManager
{
	public bool Initialized;

	public abstract void Init();
}
