/// <summary>
/// Something configured from a data object of type T.
/// </summary>
public interface IConfigurable<T>
{
	void Reconfigure(T newData);
	T GetData();
}
