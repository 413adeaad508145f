// Stands in for the enums of PowerPoint's interop (Microsoft.Office.Interop.PowerPoint) and of Office's shared library
// (Microsoft.Office.Core) that the desktop names. Only the values it uses; ppPlaceholderTitle is the
// stand-in's own, for the title placeholder.
namespace Microsoft.Office.Core
{
	public enum MsoTriState { msoFalse, msoTrue }

	public enum MsoShapeType { msoPlaceholder, msoTextBox, msoTable, msoMedia, msoScriptAnchor }

	public enum MsoFillType { msoFillSolid, msoFillTextured, msoFillPicture, msoFillPatterned, msoFillGradient, msoFillBackground }

	public enum MsoTextureType { msoTexturePreset, msoTextureUserDefined }

	public enum MsoGradientColorType { msoGradientOneColor, msoGradientTwoColors, msoGradientPresetColors }

	public enum MsoPresetTexture { }

	public enum MsoPatternType { }

	public enum MsoGradientStyle { }

	public enum MsoPresetGradientType { }
}

namespace Microsoft.Office.Interop.PowerPoint
{
	public enum PpSaveAsFileType { ppSaveAsPresentation }

	public enum PpWindowState { ppWindowNormal, ppWindowMinimized }

	public enum PpShapeFormat { ppShapeFormatPNG }

	public enum PpExportMode { ppRelativeToSlide }

	public enum PpPlaceholderType { ppPlaceholderTitle, ppPlaceholderBody }

	public enum PpSlideLayout { ppLayoutTitle }

	public enum PpAdvanceMode { ppAdvanceOnTime }
}
