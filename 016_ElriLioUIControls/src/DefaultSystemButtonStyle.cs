using AppKit;
namespace ElriLio.UIControls{public class DefaultSystemButtonStyle:Style,IStyle{public DefaultSystemButtonStyle ():base(false)
{var normalState=new UIState{Font=()=>Fonts.DefaultSystemFont,TextColor=()=>NSColor.Text,BackgroundColor=()=>NSColor.Control,ForegroundColor=()=>NSColor.WindowFrame};var disabled=new UIState{Font=()=>Fonts.DefaultSystemFont,TextColor=()=>NSColor.DisabledControlText,BackgroundColor=()=>NSColor.Control,ForegroundColor=()=>NSColor.WindowFrame};AddState(UIStateEnum.Normal,normalState);AddState(UIStateEnum.Disabled,disabled);}}}
