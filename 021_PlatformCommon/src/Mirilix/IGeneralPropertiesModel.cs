/*
 * General properties model with author, subject and comments strings, a DateTime modification time
 * and a Lock flag, all of them settable.
 */
using System;
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace Tabs
    {
        namespace Properties
        {
            public interface IGeneralPropertiesModel: IPropertiesModel
            {
                string Author { get; set; }
                string Subject { get; set; }
                string Comments { get; set; }
                DateTime Modified { get; set; }
                bool Lock { get; set; }
			}
        }
    }
}
