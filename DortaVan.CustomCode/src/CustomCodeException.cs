/*
 * Defines the exception type for custom-code failures, carrying a machine-readable error code and
 * optional detail text. The code ends up in both the ErrorCode property and the exception message.
 */
using System;

namespace DortaVan.CustomCode
{
    public class CustomCodeException : Exception
    {
        public string ErrorCode { get; }
        public string AdditionalMessage { get; }

        /// <summary>
        /// The message is the code, plus ": [detail]" when the detail is not null or empty. For
        /// example, ("InvalidReferenceFileSize", "1024") gives "InvalidReferenceFileSize: [1024]",
        /// while a null detail gives just the code.
        /// </summary>
        public CustomCodeException(string errorCode, string additionalMessage = null)
            : base($"{errorCode}{(!string.IsNullOrEmpty(additionalMessage) ? $": [{additionalMessage}]" : "")}")
        {
            ErrorCode = errorCode;
            AdditionalMessage = additionalMessage;
        }

        /// <summary>
        /// Each constant's value is its own identifier text via nameof, so renaming a constant also
        /// changes the code string that callers and logs see.
        /// </summary>
        public static class ErrorCodes
        {
            public const string CannotParseTemplateFileRow = nameof(CannotParseTemplateFileRow);
            public const string FileTemplateMustHaveAnyLocators = nameof(FileTemplateMustHaveAnyLocators);
            public const string LocatorMustHaveValidEcuAddress = nameof(LocatorMustHaveValidEcuAddress);
            public const string LocatorMustHaveValidA2L = nameof(LocatorMustHaveValidA2L);

            public const string CannotApplyOptionsMissingMapAddress = nameof(CannotApplyOptionsMissingMapAddress);
            public const string CannotApplyOptionsMissingMapEntry = nameof(CannotApplyOptionsMissingMapEntry);
            public const string CannotApplyInitialOptions = nameof(CannotApplyInitialOptions);

            public const string InvalidReferenceFileSize = nameof(InvalidReferenceFileSize);

            public const string ReferenceFile_InvalidSweInfoStartAddress = nameof(ReferenceFile_InvalidSweInfoStartAddress);
            public const string ReferenceFile_InvalidSweInfoStartAddress_InvalidAddress = nameof(ReferenceFile_InvalidSweInfoStartAddress_InvalidAddress);

            public const string InvalidReferenceFileSize_CouldNotParse_A2lNumber = nameof(InvalidReferenceFileSize_CouldNotParse_A2lNumber);
            public const string CouldNotReadTemplateFileProvider = nameof(CouldNotReadTemplateFileProvider);
            public const string CustomCodeFileTemplateMustHaveAnyValues = nameof(CustomCodeFileTemplateMustHaveAnyValues);
            public const string CustomCodeFileTemplateMustHaveAnyLocators = nameof(CustomCodeFileTemplateMustHaveAnyLocators);
        }
    }
}
