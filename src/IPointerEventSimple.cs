/// <summary>
/// Pointer data passed to IPointerEventSimple.
/// </summary>
public class PointerData
{
}

/// <summary>
/// Pointer down, up and click with PointerData.
/// </summary>
public interface IPointerEventSimple
{
	void OnPointerDownSimple(PointerData eventData);
	void OnPointerUpSimple(PointerData eventData);
	void OnPointerClickSimple(PointerData eventData);
}
