/*
 * Builds the properties panel for count annotations. The constructor creates the model and its
 * symbol sub-panel, then attaches five commands. Each command writes one MeasureCountStyleEnum
 * value to the shared property provider and is paired with a predicate that checks the provider's
 * current style against that value. The chosen symbol is therefore kept in
 * PropertyProvider.CountStyle, not in this view model or its model.
 */
using Mirilix.Tabs.Properties;
using Mirilix.PDF.Annotations;
using VeldaTix;
using Mirilix.Core.Application.Annotations;
using Mirilix.Types.Core.Enums;
namespace Platform.Common.Dock.Properties
{
    public class AnnotationCountViewModel : AppearancePropertiesViewModel, IAnnotationCountViewModel
    {
        public AnnotationCountViewModel(IAnnotationPropertyProvider pPropertyProvider)
            : base(pPropertyProvider)
        {
            Model = new AnnotationCountModel();
            // The sub-panel is created before the commands below, because they are stored on it.
            ThisModel.Symbol = new CountSymbolSubPanel();

            // Each can-execute lambda returns true, so no symbol command is ever blocked. The
            // third argument pairs each command with the method that compares the provider's style
            // to that symbol.
            ThisModel.Symbol.Check = ReactorCommand.Create((o) => { return true; }, Checkmark, IsCheckmark);
            ThisModel.Symbol.Triangle = ReactorCommand.Create((o) => { return true; }, Triangle, IsTriangle);
            ThisModel.Symbol.Square = ReactorCommand.Create((o) => { return true; }, Square, IsSquare);
            ThisModel.Symbol.Circle = ReactorCommand.Create((o) => { return true; }, Circle, IsCircle);
            ThisModel.Symbol.Diamond = ReactorCommand.Create((o) => { return true; }, Diamond, IsDiamond);

            // Properties are registered by name, so these strings have to match the model's
            // property names.
            SupportProperty("Color");
            SupportProperty("Opacity");
            SupportProperty("Symbol");
            SupportProperty("Scale");

        }

        #region ViewModel methods

        /// <summary>
        /// Empty because the symbol predicates read the provider each time they are called, so
        /// there is nothing cached to refresh.
        /// </summary>
        public override void Update()
        {

        }

        #endregion

        #region - Private Methods

        /// <summary>
        /// The command parameter is ignored; only the provider's CountStyle changes.
        /// </summary>
        public void Checkmark(object pParameter)
        {
            PropertyProvider.CountStyle = MeasureCountStyleEnum.CheckMark;
        }

        /// <summary>
        /// If the style is Triangle, this returns false and IsTriangle returns true, so at most one
        /// of the five predicates is true at a time.
        /// </summary>
        private bool IsCheckmark()
        {
            return PropertyProvider.CountStyle ==  MeasureCountStyleEnum.CheckMark;
        }

        public void Triangle(object pParameter)
        {
            PropertyProvider.CountStyle = MeasureCountStyleEnum.Triangle;
        }

        private bool IsTriangle()
        {
            return PropertyProvider.CountStyle == MeasureCountStyleEnum.Triangle;
        }
        
        public void Square(object pParameter)
        {
            PropertyProvider.CountStyle = MeasureCountStyleEnum.Square;
        }

        private bool IsSquare()
        {
            return PropertyProvider.CountStyle == MeasureCountStyleEnum.Square;
        }

        public void Circle(object pParameter)
        {
            PropertyProvider.CountStyle = MeasureCountStyleEnum.Circle;
        }

        private bool IsCircle()
        {
            return PropertyProvider.CountStyle == MeasureCountStyleEnum.Circle;
        }

        public void Diamond(object pParameter)
        {
            PropertyProvider.CountStyle = MeasureCountStyleEnum.Diamond;
        }

        private bool IsDiamond()
        {
            return PropertyProvider.CountStyle == MeasureCountStyleEnum.Diamond;
        }

        #endregion
    }
}
