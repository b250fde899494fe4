/*
 * Declares hatch-set import calls that report through callbacks: a success action, or a failure
 * action that receives a list of strings.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;

namespace Mac.Common
{
    public interface IHatchSetImporter
    {
        void PromptForImport(Action success, Action<List<String>> failure);
        void Import( List<String> hatchsetUrls, Action success, Action<List<String>> failure);
    }
}
