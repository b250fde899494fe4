using System;
using System.Collections.Generic;
using System.Windows.Input;
using AppKit;
using Mirilix.Core.Graphics;
using SelleTro;
using SelleTro.Attributes;
using SelleTro.Mac;
using Foundation;
using CoreGraphics;
using MacUIControls;
using Mirilix.View.Panels;
using Mirilix.Tabs.Properties;
using Mac.Common.Dock.Controls;
using Mirilix.Foundation.Core.DockTabs;
using System.Linq;
using System.Reflection;

namespace Mac.Common.Dock.Properties {
    /// <summary>
    /// Dynamically builds the panel view based on the supplied model.
    /// </summary>
    public class PanelBuilder {
        /// <summary>
        /// The settings needed to build a panel.
        /// </summary>
        public interface IPanelBuilderSettings {
            /// <summary>
            /// Gets or sets the model.
            /// </summary>
            /// <value>The model.</value>
            IModel Model { get; }

            /// <summary>
            /// Gets the view model.
            /// </summary>
            /// <value>The view model.</value>
            IPanelViewModel ViewModel { get; }

            /// <summary>
            /// Gets the color of the text.
            /// </summary>
            /// <value>The color of the text.</value>
            NSColor TextColor { get; }

            /// <summary>
            /// Gets or sets the factory that will be used to request Cocoa controls to their callers.
            /// </summary>
            /// <value>The control factory.</value>
            /// <remarks>If you are using a custom control that is packaged with the panel, the control factory will vend it inside the panel.</remarks>
            IControlFactory ControlFactory { get; }
        }

        /// <summary>
        /// Padding for panel.
        /// </summary>
        public const int PADDING = 8;

        /// <summary>
        /// Generic panel view.
        /// </summary>
        private PanelView m_oPanel;

        /// <summary>
        /// List of all controls used by this panel, in order of creation traversal.
        /// </summary>
        private List<PanelControl> m_oControls;

        /// <summary>
        /// List of all commands available to the command strip in this panel.
        /// </summary>
        private List<PropertyInfo> m_oCommandStrip;

        /// <summary>
        /// Default settings used when a sub panel is built, so the dark control factory is used
        /// unless ControlFactory is set to something else.
        /// </summary>
        public class PanelBuilderSettings : IPanelBuilderSettings {
            public PanelBuilderSettings() {
                ControlFactory = new DarkControlFactory();
            }
            public IModel Model { get; set; }
            public IPanelViewModel ViewModel { get; set; }
            public NSColor TextColor { get; set; }
            public IControlFactory ControlFactory { get; set; }
        }
        /// <summary>
        /// Supplies layout heights for the panel's controls, giving box panels a height based on
        /// how many properties their model has.
        /// </summary>
        private class PanelBuilderLayoutFacilitator : ConstraintUtilities.LayoutFacilitator<PanelControl> {
            public PanelBuilderLayoutFacilitator(PanelBuilder pBuilder) {
                Builder = pBuilder;
            }
            public PanelBuilder Builder { get; private set; }
            /// <summary>
            /// A control whose property value is an IBoxPanel gets 32 points per public property of
            /// that value plus 10; for example, 3 properties give 3 * 32 + 10 = 106. Any other
            /// control, or a box type with no public properties, gets the base default.
            /// </summary>
            public override nfloat GetValueOrDefault(nfloat pValue, PanelControl pT) {
                if (pT != null && pT.PropertyInfo != null) {
                    var oValue = pT.PropertyInfo.GetValue(Builder.Model);
                    // The property is read again here from Builder.Model, so the height follows
                    // the model currently loaded on the builder.
                    if (pT != null && oValue is IBoxPanel) {
                        var oType = oValue.GetType();
                        var oPropertyInfos = oType.GetProperties();
                        if (oPropertyInfos != null && oPropertyInfos.Length > 0) {
                            return (nfloat)(oPropertyInfos.Length * 32f + 10f);
                        }
                    }
                }
                return base.GetValueOrDefault(pValue, pT);
            }
            /// <summary>
            /// A hidden control drops out of the layout only when its property has SkipIfHidden;
            /// without that attribute it keeps its slot even while hidden.
            /// </summary>
            public override bool GetHidden(PanelControl pView) {
                // The tool strip control has no PropertyInfo, so it never has the attribute.
                var oAttribute = pView.PropertyInfo?.GetCustomAttribute<SkipIfHiddenAttribute>();

                return pView.Hidden && oAttribute != null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelBuilder"/> class.
        /// </summary>
        /// <param name="pSettings">Settings.</param>
        public PanelBuilder(IPanelBuilderSettings pSettings) {
            // Both lists must exist before BuildPanel runs, because it fills them from the
            // constructor.
            m_oControls = new List<PanelControl>();
            m_oCommandStrip = new List<PropertyInfo>();

            Model = pSettings.Model;
            ViewModel = pSettings.ViewModel;
            TextColor = pSettings.TextColor;
            ControlFactory = pSettings.ControlFactory;

            // The panel is built as soon as the builder is made, so GetPanel and Height are usable
            // right after construction.
            BuildPanel();
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public IModel Model { get; private set; }

        /// <summary>
        /// The model to use to map values to controls.
        /// </summary>
        /// <value>The model.</value>
        public IPanelViewModel ViewModel { get; set; }

        /// <summary>
        /// Color of the text.
        /// </summary>
        /// <value>The color of the text.</value>
        public NSColor TextColor {
            get; set;
        }

        /// <summary>
        /// Gets the factory that will be used to request Cocoa controls to their callers.
        /// </summary>
        /// <value>The control factory.</value>
        /// <remarks>If you are using a custom control that is packaged with the panel, the control factory will vend it inside the panel.</remarks>
        public IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// Height of the built panel.
        /// </summary>
        /// <value>The height.</value>
        public nfloat Height { get; private set; }

        /// <summary>
        /// Gets values for all controls used by this panel.
        /// </summary>
        /// <value>The controls.</value>
        public List<PanelControl> Controls {
            get { return m_oControls; }
        }

        /// <summary>
        /// Load the models for this panelbuilder to render.
        /// </summary>
        /// <param name="pModel">Model.</param>
        /// <param name="pViewModel">View model.</param>
        public void Load(IModel pModel, IPanelViewModel pViewModel) {
            // This only swaps the models; nothing is rebuilt until BuildPanel is called again.
            Model = pModel;
            ViewModel = pViewModel;
        }

        /// <summary>
        /// Builds the panel.
        /// </summary>
        public void BuildPanel() {
            // Clearing the list and making a new view lets BuildPanel run more than once without
            // keeping the previous controls.
            m_oControls.Clear();
            m_oPanel = new PanelView();

            // Get list of prpoerties for this type
            var oType = Model.GetType();
            // Controls are created in the order reflection returns the public properties, and that
            // order sets the layout order.
            var oPropertyInfos = oType.GetProperties();

            ProcessType(oPropertyInfos);
            LayoutControls();
        }

        /// <summary>
        /// Recursively processes all properties in a given type.
        /// </summary>
        /// <param name="pInfos">Type to process.</param>
        private void ProcessType(PropertyInfo[] pInfos) {
            // Properties that are ignored, or that the view model does not support, get no
            // control.
            foreach (var oInfo in pInfos) {
                if (!IsIgnored(oInfo)) {
                    ProcessProperty(oInfo);
                }
            }
        }

        /// <summary>
        /// Process a property, translatin the value to a Cocoa control when possible.
        /// </summary>
        /// <returns><c>true</c> if the property was successfully handled.</returns>
        /// <param name="pInfo">Info.</param>
        private bool ProcessProperty(PropertyInfo pInfo) {
            // The switch is on the runtime value, except that a property declared as a string gets
            // its control even when it is null at build time.
            var oValue = pInfo.GetValue(Model);
            if (oValue is string || pInfo.PropertyType == typeof(string)) {
                ProcessStringProperty(pInfo);
                return true;
            } else if (oValue is IPropertiesTable<IPropertiesTableItems<IPropertiesTableItem>>) {
                ProcessTableProperty(pInfo);
                return true;
            } else if (oValue is DateTime) {
                ProcessDateTimeProperty(pInfo);
                return true;
            } else if (oValue is bool) {
                ProcessBoolProperty(pInfo);
                return true;
            } else if (oValue is BBColor) {
                ProcessColorProperty(pInfo);
                return true;
            } else if (oValue is float) {
                ProcessFloatProperty(pInfo);
                return true;
            } else if (oValue is int) {
                ProcessIntProperty(pInfo);
                return true;
            } else if (oValue is IDropDownList) {
                ProcessDropDownListProperty(pInfo);
                return true;
            } else if (oValue is IPanelToolStrip) {
                // Tool strip commands are collected into m_oCommandStrip and become a single strip
                // control.
                return ProcessToolStrip(pInfo);
            } else if (oValue is ISubPanel) {
                ProcessSubPanel(pInfo);
                return true;
            } else if (oValue is ISubPanelRadioGroup) {
                ProcessSubPanelRadioGroup(pInfo);
                return true;
            } else if (oValue is ICommand) {
                ProcessCommandProperty(pInfo);
                return true;
            } else if (oValue is IBoxPanel) {
                ProcessBoxProperty(pInfo);
                return true;
            } else if (oValue is IToggledMultiSelectList) {
                ProcessToggledMultiSelectListProperty(pInfo);
                return true;
            }

            // Values of any type not listed are skipped without a control.
            return false;
        }

        /// <summary>
        /// Determine if this property info matches any in the given list.
        /// </summary>
        /// <returns><c>true</c>, if ignored was ised, <c>false</c> otherwise.</returns>
        /// <param name="pInfo">P info.</param>
        private bool IsIgnored(PropertyInfo pInfo) {
            var oIgnore = pInfo.GetCustomAttribute<IgnoreAttribute>();
            // A property is skipped if it has the Ignore attribute or if the view model does not
            // list its name as supported.
            return oIgnore != null || !ViewModel.IsPropertySupported(pInfo.Name);
        }

        /// <summary>
        /// Processes a panel property assuming it is a string.
        /// </summary>
        /// <param name="pType">Type.</param>
        private void ProcessStringProperty(PropertyInfo pType) {
            // Determine if we need to account for a multi-line text field
            PanelTextFieldControl.TextFieldDescriptor oDescriptor = null;
            var oTextBoxAttribute = pType.GetCustomAttribute<TextBoxAttribute>();
            if (oTextBoxAttribute != null) {
                oDescriptor = new PanelTextFieldControl.TextFieldDescriptor() {
                    Descriptor = oTextBoxAttribute
                };
            }

            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pType,
                TextColor = TextColor,
                TextFieldDescriptor = oDescriptor,
                ControlFactory = this.ControlFactory
            };
            var oTextField = new PanelTextFieldControl(oSettings);
            oTextField.TextColor = TextColor;
            oTextField.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oTextField);
        }

        /// <summary>
        /// Processes a panel property and converts it to a Cocoa DataTime picker.
        /// </summary>
        /// <param name="pInfo">Info.</param>
        private void ProcessDateTimeProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oDateTimePicker = new PanelDateControl(oSettings);
            oDateTimePicker.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oDateTimePicker);
        }

        /// <summary>
        /// Only properties with SkipIfHidden cause a relayout when their hidden state changes.
        /// </summary>
        private bool IsSkippedWhenHidden(PanelControl pControl) {
            var oAttribute = pControl.PropertyInfo.GetCustomAttribute<SkipIfHiddenAttribute>();
            return oAttribute != null;
        }

        private void ProcessBoolProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oCheckBox = new PanelCheckBoxControl(oSettings);
            oCheckBox.TextColor = TextColor;
            oCheckBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oCheckBox);
        }

        private void ProcessColorProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oButton = new PanelColorControl(oSettings);
            oButton.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oButton);
        }

        private void ProcessFloatProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oNumericUpDown = new PanelNumericUpDownControl(oSettings);
            oNumericUpDown.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oNumericUpDown);
        }

        private void ProcessIntProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oNumericUpDown = new PanelNumericUpDownControl(oSettings);
            oNumericUpDown.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oNumericUpDown);
        }

        private void ProcessDropDownListProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oComboBox = new PanelComboBoxControl(oSettings);
            oComboBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oComboBox);
        }

        private void ProcessTableProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var tTable = new PanelTableControl(oSettings);
            tTable.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(tTable);
        }

        /// <summary>
        /// The box control is bound to the box value itself and not to the outer model, so its
        /// fields read from that object.
        /// </summary>
        private void ProcessBoxProperty(PropertyInfo pInfo) {
            var oValue = pInfo.GetValue(Model);
            var oPanel = oValue as IBoxPanel;

            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = oPanel,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var pBox = new PanelBoxControl(oSettings);
            pBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(pBox);
        }

        private void ProcessToggledMultiSelectListProperty(PropertyInfo pInfo) {
            // Create our control
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oListBox = new PanelToggledMultiSelectListControl(oSettings);
            oListBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oListBox);
        }

        /// <summary>
        /// Processes the sub panel.
        /// </summary>
        /// <param name="pInfo">Info.</param>
        private void ProcessSubPanel(PropertyInfo pInfo) {
            // The sub panel value is the model for a nested PanelBuilder, so its properties are
            // turned into controls recursively in the same way.
            var oValue = pInfo.GetValue(Model);
            var pPanel = oValue as ISubPanel;

            var oSubSettings = new PanelBuilderSettings() {
                Model = pPanel,
                ViewModel = ViewModel,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };

            var oBuilder = new PanelBuilder(oSubSettings);
            var vsubPanel = oBuilder.GetPanel();
            vsubPanel.TranslatesAutoresizingMaskIntoConstraints = false;

            var oSettings = new PanelControl.PanelControlSettings() {
                Model = pPanel,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var vSubPanelControl = new PanelSubPanelControl(oSettings);
            // Sub panel content is pinned to the top instead of centred, because the nested panel
            // fills the whole control.
            vSubPanelControl.VerticallyCenterControls = false;
            vSubPanelControl.TranslatesAutoresizingMaskIntoConstraints = false;
            vSubPanelControl.AddSubview(vsubPanel);
            vSubPanelControl.ApplyFillConstraint(vsubPanel, vSubPanelControl);
            m_oControls.Add(vSubPanelControl);
        }

        /// <summary>
        /// Processes the sub panel radio group.
        /// </summary>
        /// <returns><c>true</c>, if sub panel radio group was processed, <c>false</c> otherwise.</returns>
        /// <param name="pInfo">Info.</param>
        private bool ProcessSubPanelRadioGroup(PropertyInfo pInfo) {
            // Only properties that have the Command attribute and a non-null value become radio
            // options.
            var oCommands = new List<PropertyInfo>();
            var oValue = pInfo.GetValue(Model) as ISubPanelRadioGroup;
            var pType = oValue.GetType();
            var oProperties = pType.GetProperties();
            foreach (var oProperty in oProperties) {
                var oCommand = oProperty.GetValue(oValue);
                if (oCommand != null) {
                    var oAttribute = oProperty.GetCustomAttribute<CommandAttribute>();
                    if (oAttribute != null) {
                        oCommands.Add(oProperty);
                    }
                }
            }

            // If the group has no commands, no control is added and the property takes no space at
            // all.
            if (oCommands.Count > 0) {
                var oSettings = new PanelControl.PanelControlSettings() {
                    Model = Model,
                    ViewModel = ViewModel,
                    PropertyInfo = pInfo,
                    TextColor = TextColor,
                    Items = oCommands,
                    ControlFactory = this.ControlFactory
                };
                var oRadioControl = new PanelSubPanelRadioControl(oSettings);
                oRadioControl.TranslatesAutoresizingMaskIntoConstraints = false;
                m_oControls.Add(oRadioControl);
            }

            return true;
        }

        /// <summary>
        /// Processes the command property.
        /// </summary>
        /// <returns><c>true</c> if the property was processed, <c>false</c> otherwise.</returns>
        /// <param name="pInfo">Info.</param>
        private bool ProcessCommandProperty(PropertyInfo pInfo) {
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = pInfo,
                TextColor = TextColor,
                ControlFactory = this.ControlFactory
            };
            var oCommandControl = new PanelCommandControl(oSettings);
            oCommandControl.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oCommandControl);
            return true;
        }

        /// <summary>
        /// Processes the tool strip.
        /// </summary>
        /// <returns><c>true</c>, if tool strip was processed, <c>false</c> otherwise.</returns>
        /// <param name="pInfo">Info.</param>
        private bool ProcessToolStrip(PropertyInfo pInfo) {
            var pCommandModel = pInfo.GetValue(Model) as IPanelToolStrip;
            var pType = pCommandModel.GetType();
            var oProperties = pType.GetProperties();
            foreach (var oProperty in oProperties) {
                var oCommand = oProperty.GetValue(pCommandModel);
                if (oCommand != null) {
                    var oAttribute = oProperty.GetCustomAttribute<CommandAttribute>();
                    if (oAttribute != null) {
                        m_oCommandStrip.Add(oProperty);
                    }
                }
            }

            // Controls are only created when at least one command was found, so an empty tool
            // strip adds nothing.
            if (m_oCommandStrip.Count > 0) {
                BuildToolStrip(pCommandModel);
            }

            return true;
        }

        /// <summary>
        /// Builds the tool strip.
        /// </summary>
        /// <param name="pModel">Model.</param>
        private void BuildToolStrip(IPanelToolStrip pModel) {
            // A tool strip has no PropertyInfo, so Reload, UpdateHiddenStatus and UpdateDisabled
            // leave it alone.
            var oSettings = new PanelControl.PanelControlSettings() {
                Model = Model,
                ViewModel = ViewModel,
                PropertyInfo = null,
                TextColor = TextColor,
                Items = m_oCommandStrip,
                ControlFactory = this.ControlFactory
            };
            var oTool = new PanelToolStripControl(oSettings);
            oTool.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oControls.Add(oTool);

            // Clear command strip
            m_oCommandStrip.Clear();
        }

        /// <summary>
        /// Updates a controls hidden status.
        /// </summary>
        /// <param name="pControl">Control.</param>
        /// <returns>true</c> if controls should be relayed out, <c>false</c> otherwise.</returns>
        private bool UpdateHiddenStatus(PanelControl pControl) {
            var oRequireRelayout = false;
            if (pControl.PropertyInfo != null) {
                var oOriginal = pControl.Hidden;

                // Hidden state always comes from the view model; a relayout is asked for only when
                // the state changed on a SkipIfHidden control, since other controls keep their
                // space.
                pControl.Hidden = ViewModel.IsHidden(pControl.PropertyInfo);

                if (oOriginal != pControl.Hidden) {
                    if (IsSkippedWhenHidden(pControl)) {
                        oRequireRelayout = true;
                    }
                }
            }

            return oRequireRelayout;
        }

        private void UpdateDisabled(PanelControl pControl) {
            if (pControl.PropertyInfo != null) {
                pControl.Enabled = !ViewModel.IsDisabled(pControl.PropertyInfo);
            }
        }

        /// <summary>
        /// Refreshes this instance. Intended to just update visual data, with no changes to the layout.
        /// </summary>
        public void Refresh() {
            // Before a panel is built there is nothing to refresh. Refresh updates only the hidden
            // state; Reload also reloads values and the enabled state.
            if (m_oPanel != null) {
                var oRequireRelayout = false;

                foreach (var oControl in m_oControls) {
                    // Request updated visual state from the view model, which will in turn
                    // be given to the Cocoa control.

                    oRequireRelayout |= UpdateHiddenStatus(oControl);
                }

                if (oRequireRelayout) {
                    Relayout();
                }
            }
        }

        /// <summary>
        /// Reload the data from the view model.
        /// </summary>
        public void Reload() {
            if (m_oPanel != null) {
                var oRequireRelayout = false;

                foreach (var oControl in m_oControls) {
                    // Request updated visual state from the view model, which will in turn
                    // be given to the Cocoa control.

                    // Load the property that the control is associated with
                    if (oControl.PropertyInfo != null) {
                        // A control without a property, such as the tool strip, has nothing to
                        // load.
                        oControl.Load();
                    }

                    UpdateDisabled(oControl);

                    oRequireRelayout |= UpdateHiddenStatus(oControl);
                }

                if (oRequireRelayout) {
                    Relayout();
                }
            }
        }

        private void Relayout() {
            // Remove existing controls
            var oSubviews = m_oPanel.Subviews;
            foreach (var oView in oSubviews) {
                // Frames are reset before removal so that re-added views don't bring back stale
                // geometry while the new constraints settle.
                oView.Frame = CGRect.Empty;
                oView.RemoveFromSuperview();
            }

            // Layout controls
            LayoutControls();
        }

        /// <summary>
        /// The widest preferred label sets the shared label width, so all value columns line up. It
        /// is 0 when there are no controls.
        /// </summary>
        private int GetLabelWidthForLayout() {
            var oWidth = 0;
            foreach (var oControl in m_oControls) {
                oWidth = Math.Max(oWidth, oControl.GetPreferredLabelWidth());
            }
            return oWidth;
        }

        /// <summary>
        /// Layouts the controls.
        /// </summary>
        private void LayoutControls() {
            var oWidth = GetLabelWidthForLayout();

            // Assign widths and add subview
            foreach (var oControl in m_oControls) {
                oControl.LabelWidth = oWidth;
                m_oPanel.AddSubview(oControl);

                // Each control is added to the panel before it loads and lays out, so its own
                // constraints can refer to the panel.
                oControl.Load();
                oControl.LayoutControls();

                // Check visible status
                UpdateHiddenStatus(oControl);
            }

            if (m_oControls.Count > 0) {
                var oType = Model.GetType();
                var oAttribute = oType.GetCustomAttribute<LayoutAttribute>();
                // Panels are stacked vertically unless the model type has a Layout attribute that
                // asks for horizontal.
                if (oAttribute == null || oAttribute.Orientation == LayoutAttribute.LayoutOrientation.Vertical) {
                    var oConstraints = new List<NSLayoutConstraint>();

                    var oFacilitator = new PanelBuilderLayoutFacilitator(this);
                    oFacilitator.Parent = m_oPanel;
                    oFacilitator.Views = m_oControls;
                    oFacilitator.Constraints = oConstraints;
                    oFacilitator.Orientation = TabOrientation.Vertical;
                    oFacilitator.ControlSpacing = 0;
                    oFacilitator.LeadingSpace = false;

                    // This panel has a box panel and nothing else, let it take up the whole width
                    // of the panel, and not show the title
                    if (m_oControls.Count == 1 && m_oControls.FirstOrDefault() is PanelBoxControl) {
                        var oBox = m_oControls.FirstOrDefault() as PanelBoxControl;
                        oBox.SetShowTitle(false);

                        m_oPanel.ApplyFillConstraint(oBox, m_oPanel);

                        // This passes the box's frame width as the fallback value; for a box model
                        // with properties, the property count sets the height instead.
                        Height = oFacilitator.GetValueOrDefault(oBox.Frame.Width, oBox) + PanelBuilder.PADDING;
                    }
                    else {
                        // Standard layout path
                        ConstraintUtilities.LayoutControlsLinearly<NSView, PanelControl>(oFacilitator);
                        m_oPanel.AddConstraints(oConstraints.ToArray());

                        // PADDING adds 8 points below the stacked controls.
                        Height = oFacilitator.TotalLayoutHeight + PanelBuilder.PADDING;
                    }
                }
                else {
                    LayoutControlsHorizontally();
                }
            }
            else {
                // No controls, no height, but always show something
                Height = 1;
            }
        }

        /// <summary>
        /// Lays the controls out side by side. The panel height follows the first control, and
        /// every visible control is centred vertically and given the same width as the previous
        /// visible one.
        /// </summary>
        private void LayoutControlsHorizontally() {
            // This assumes at least one control; LayoutControls calls this only when the list is
            // not empty.
            var oLastView = m_oControls.FirstOrDefault();

            // Height of the first
            var oConstraint = NSLayoutConstraint.Create(m_oPanel, NSLayoutAttribute.Height,
                NSLayoutRelation.Equal, oLastView, NSLayoutAttribute.Height,
                1f, 0f);
            m_oPanel.AddConstraint(oConstraint);

            NSView oPreviousControl = null;
            for (int i = 0; i < m_oControls.Count; i++) {
                var oControl = m_oControls[i];
                var oView = oControl as NSView;
                // Hidden controls are left out of the chain, so the visible neighbours on either
                // side are linked to each other directly.
                if (oView != null && !oView.Hidden) {
                    //Vertical center and height for all visible
                    var oCenterConstraint = NSLayoutConstraint.Create(m_oPanel, NSLayoutAttribute.CenterY,
                        NSLayoutRelation.Equal, oControl, NSLayoutAttribute.CenterY,
                        1f, 0f);
                    m_oPanel.AddConstraint(oCenterConstraint);


                    var oHeightConstraint = NSLayoutConstraint.Create(m_oPanel, NSLayoutAttribute.Height,
                        NSLayoutRelation.Equal, oControl, NSLayoutAttribute.Height,
                        1f, 0f);
                    m_oPanel.AddConstraint(oHeightConstraint);

                    //Equal width for all
                    if (oPreviousControl != null) {
                        var oViews = NSDictionary.FromObjectsAndKeys(new NSView[] { oPreviousControl, oControl }, new NSString[] { new NSString("Previous"), new NSString("Current") });
                        var oWithWidthConstraints = NSLayoutConstraint.FromVisualFormat("[Previous][Current(==Previous)]", 0, new NSDictionary(), oViews);
                        m_oPanel.AddConstraints(oWithWidthConstraints);
                    }

                    oPreviousControl = oControl;
                }
            }
        }

        private void LayoutTextControlsVertically(List<NSView> pControls) {
            var oFirst = pControls.FirstOrDefault();
            var oControls = NSMutableDictionary.FromObjectAndKey(oFirst, new NSString("First"));
            var oHeight = oFirst.IntrinsicContentSize.Height;
            var sFormat = string.Format("V:|-[First]", new object[] { });
            // IntrinsicContentSize reports -1 when there is no intrinsic height, so a fixed height
            // is only applied when a real height is known.
            if (!BBMath.Equals(oHeight, -1d)) {
                sFormat = string.Format("V:|-[First(=={0})]", oHeight);
            }
            var oConstraints = NSLayoutConstraint.FromVisualFormat(sFormat, NSLayoutFormatOptions.AlignAllLeading, new NSDictionary(), oControls);
            m_oPanel.AddConstraints(oConstraints);

            NSView oPrevious = null;
            for (int i = 0; i < pControls.Count; i++) {
                var oControl = pControls[i];
                if (oPrevious != null) {
                    oHeight = oFirst.IntrinsicContentSize.Height;
                    var sSubFormat = string.Format("V:[Current]", oHeight);
                    if (!BBMath.Equals(oHeight, -1d)) {
                        sSubFormat = string.Format("V:|-[Current(=={0})]", oHeight);
                    }
                    var oViews = NSDictionary.FromObjectsAndKeys(new NSView[] { oPrevious, oControl }, new NSString[] { new NSString("Previous"), new NSString("Current") });
                    var oWithWidthConstraints = NSLayoutConstraint.FromVisualFormat(sSubFormat, NSLayoutFormatOptions.AlignAllLeading, new NSDictionary(), oViews);
                    m_oPanel.AddConstraints(oWithWidthConstraints);
                }

                oPrevious = oControl;
            }
        }

        private NSTextField GetLabel(string pLabel) {
            // Add label
            var oLabel = new NSTextField {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DrawsBackground = false,
                StringValue = pLabel + ": ",
                Editable = false,
                Bezeled = false,
                Selectable = false,
                BackgroundColor = Constants.DARK_GREY,
                TextColor = NSColor.White
            };

            return oLabel;
        }

        /// <summary>
        /// Gets the top level panel view.
        /// </summary>
        /// <returns>The panel.</returns>
        public NSView GetPanel() {
            return m_oPanel;
        }
    }
}
