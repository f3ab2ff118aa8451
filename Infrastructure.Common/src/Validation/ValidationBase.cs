/*
 * Abstract base for objects that validate themselves: Validate clears the shared ValidationErrors,
 * lets the subclass fill it in ValidateSelf, then copies the result into IsValid and raises change
 * notifications for IsValid and ValidationErrors so bound views refresh.
 */
using Infrastructure.Common.Services;

namespace Infrastructure.Common.Validation
{
    public abstract class ValidationBase : BindableBase
    {
        private ValidationErrors validationErrors;

        protected ValidationBase()
        {
            // Assigned through the property setter, so ValidationErrors is never null unless a
            // caller later assigns null.
            ValidationErrors = new ValidationErrors();
        }

        public ValidationErrors ValidationErrors
        {
            get { return validationErrors; }
            set { Set(ref validationErrors, value); }
        }

        public bool IsValid { get; private set; }

        public void Validate()
        {
            // Clearing first means only the errors set during this ValidateSelf call count; stale
            // ones would otherwise keep IsValid false.
            ValidationErrors.Clear();
            ValidateSelf();
            // IsValid is a snapshot: errors set on ValidationErrors after Validate show up in
            // ValidationErrors.IsValid, but not here until Validate runs again.
            IsValid = ValidationErrors.IsValid; 
            RaisePropertyChanged("IsValid");
            RaisePropertyChanged("ValidationErrors");
        }
        /// <summary>
        /// Subclasses record failures with ValidationErrors[field] = message; an empty or
        /// whitespace message records nothing.
        /// </summary>
        protected abstract void ValidateSelf();
    }
}
