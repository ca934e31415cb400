// Stand-in for EZ GUI's POINTER_INFO, EZDragDropParams, IUIObject, IEZDragDrop and IKeyFocusable: names only, for the delegates and interfaces in src that mention them.
public struct POINTER_INFO
{
}

public struct EZDragDropParams
{
}

public interface IUIObject
{
}

public interface IEZDragDrop
{
}

public interface IKeyFocusable
{
}
