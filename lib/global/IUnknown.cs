/// <summary>A COM object as native code holds it: a pointer to its table of methods.</summary>
public unsafe struct IUnknown
{
	public void** lpVtbl;
}
