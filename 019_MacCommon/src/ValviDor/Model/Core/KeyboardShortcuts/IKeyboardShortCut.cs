// The files that import ValviDor.Model.Core.KeyboardShortcuts name the one keyboard shortcut contract the
// first commit declares, Mirilix.PDF.IKeyboardShortCut (the type ICoreClassFactory and IFeatureManager use).
global using IKeyboardShortCut = Mirilix.PDF.IKeyboardShortCut;
