/*
 * Specializes MacFactory so that both registration hooks, RegistrationCheck and RegistrationShow,
 * return true without doing any other work.
 */
using Mac.Common;
using Mirilix.Framework;
using Mac.Common.Application;
using Mirilix.Core.Application;
using Mirilix.PDF;

namespace Mac.Common
{
    public class MacXUnitFactory : MacFactory
    {
        public MacXUnitFactory()
        {

        }

        public override bool RegistrationCheck()
        {
            return true;
        }

        public override bool RegistrationShow()
        {
            return true;
        }

    }

}
