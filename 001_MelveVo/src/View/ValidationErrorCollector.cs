using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MelveVo.View
{
    /// <summary>
    /// Collects the validation errors that the bindings inside a view report (NotifyOnValidationError,
    /// as DecBinding and ValBinding set it) and hands them to the view model, whose IsValid and
    /// ValidationErrors are read before saving or leaving a sizing. Text that does not convert never
    /// reaches the model, so only the view can tell of it.
    /// </summary>
    internal class ValidationErrorCollector
    {
        private readonly List<ValidationError> _errors = new List<ValidationError>();
        private readonly Action<bool, string> _report;

        /// <param name="report">Receives IsValid and the joined error texts (null when valid).</param>
        public ValidationErrorCollector(FrameworkElement view, Action<bool, string> report)
        {
            _report = report;
            Validation.AddErrorHandler(view, OnValidationError);
            // A new view model starts valid; its bindings then report their errors.
            view.DataContextChanged += (s, e) => Report();
        }

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
                _errors.Add(e.Error);
            else
                _errors.Remove(e.Error);
            Report();
        }

        private void Report()
        {
            _report(_errors.Count == 0,
                _errors.Count == 0 ? null : string.Join("\r\n", _errors.Select(x => x.ErrorContent).Distinct().ToArray()));
        }
    }
}
