// The side icon of the sprite scenes: the same lock and unlock as its twin UIToolIconButton.
public class ToolIconButton : UIToolIconButton { }
