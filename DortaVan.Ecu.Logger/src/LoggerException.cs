/*
 * An exception that carries a string error code and an optional detail, with the codes collected
 * in ErrorCodes. Callers such as the logger loop tell errors apart by comparing ErrorCode with
 * these constants. The message is the code alone, or the code followed by the detail in brackets
 * when the detail is not empty.
 */
using System;

namespace DortaVan.Ecu.Logger
{
    public class LoggerException : Exception
    {
        public string ErrorCode { get; }

        public string AdditionalMessage { get; }

        /// <summary>
        /// Example: code CannotReadData with detail "timeout" gives the message "CannotReadData:
        /// [timeout]"; a null or empty detail gives just "CannotReadData".
        /// </summary>
        public LoggerException(string errorCode, string additionalMessage = null) : base(errorCode +
                                                                                         (!string.IsNullOrEmpty(additionalMessage)
                                                                                             ? $": [{additionalMessage}]"
                                                                                             : ""))
        {
            ErrorCode = errorCode;
            AdditionalMessage = additionalMessage;
        }

        /// <summary>
        /// Each value is its own constant name through nameof, so renaming a constant changes the
        /// code string that comparisons and logs see.
        /// </summary>
        public static class ErrorCodes
        {
            public const string CannotInitializeModule = nameof(CannotInitializeModule);
            public const string CannotSwitchModule = nameof(CannotSwitchModule);

            public const string CannotReadData = nameof(CannotReadData);
            public const string CannotConvertDefinitionData = nameof(CannotConvertDefinitionData);
            public const string CannotResolveDefinitionLocatorsWithoutA2l = nameof(CannotResolveDefinitionLocatorsWithoutA2l);
            /// <summary>
            /// IPointer.Convert uses this one as the message of an InvalidOperationException rather
            /// than a LoggerException, so filters on ErrorCode do not match it.
            /// </summary>
            public const string CannotConverDefinitionDataDueToInvalidDataType = nameof(CannotConverDefinitionDataDueToInvalidDataType);

            public const string CannotParseTemplateFileRow = nameof(CannotParseTemplateFileRow);
            public const string CouldNotReadTemplateFileProvider = nameof(CouldNotReadTemplateFileProvider);
            public const string LoggerDefinitionMustHaveAtLeastSingleLocator = nameof(LoggerDefinitionMustHaveAtLeastSingleLocator);
            public const string LoggerFileTemplateMustHaveAnyLocators = nameof(LoggerFileTemplateMustHaveAnyLocators);
            public const string LoggerFileTemplateMustHaveAnyDefinitions = nameof(LoggerFileTemplateMustHaveAnyDefinitions);
            public const string LoggerLocatorCanOnlyHaveIdOrAddress = nameof(LoggerLocatorCanOnlyHaveIdOrAddress);
            public const string LoggerLocatorWithAddressMustHaveA2L = nameof(LoggerLocatorWithAddressMustHaveA2L);
            public const string LoggerLocatorMustHaveValidDataLength = nameof(LoggerLocatorMustHaveValidDataLength);

            public const string CannotIdentifyCarByVin = nameof(CannotIdentifyCarByVin);
            /// <summary>
            /// LoggerLoopThread catches a LoggerException with this code and raises its
            /// VinMismatchDetected event.
            /// </summary>
            public const string VinMismatchDetected = nameof(VinMismatchDetected);
            
            public const string LoggerDefinitionMustHaveDisplayDefinition = nameof(LoggerDefinitionMustHaveDisplayDefinition);
            public const string CannotDistributeLoggerParams = nameof(CannotDistributeLoggerParams);
            public const string LoggerDefinitionsMustHaveTheSameDefaultUnitWithinSingleGroup = nameof(LoggerDefinitionsMustHaveTheSameDefaultUnitWithinSingleGroup);
            public const string LoggerLocatorMustHaveValidCustomCodeVersion = nameof(LoggerLocatorMustHaveValidCustomCodeVersion);
            public const string CannotCreateLoggerContextWithoutA2L = nameof(CannotCreateLoggerContextWithoutA2L);
        }
    }
}
