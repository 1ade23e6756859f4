/*
 * Checks which text ErrorHandler gives for a failure, with messages taken from a small in-memory
 * string table so that each expected text shows which entry was chosen. Every case runs with a
 * lockout threshold of 5, which the wrong-answer cases count down from. The other cases expect the
 * text to follow the innermost exception of the chain.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Linq;
using Dalnovik.CaltafenPasswordReset.AdministrationEntities;
using Xunit;

namespace Caltafen.uReset.Mobile.Reset.Tests
{
    public class ErrorHandlerTests
    {
        private static readonly Strings Texts = new Strings(XDocument.Parse(@"<resources>
  <string name='ServerErrorWrongAnswerToQuestion'>{0} tries left</string>
  <string name='ServerErrorWrongAnswerToQuestionSingular'>one try left</string>
  <string name='ErrorTimeOutException'>timeout</string>
  <string name='ServerException'>no server</string>
  <string name='ServerErrorDefault'>default</string>
  <string name='UnknownPasswordResetExceptionFromServer'>unknown {0}</string>
  <string name='ErrorIncompatibleWithServer'>incompatible</string>
</resources>"));

        /// <summary>
        /// Joins the heading text and the exception's own message in the cases that show both, as
        /// in "default", two newlines, then "bad arg".
        /// </summary>
        private static readonly string Gap = Environment.NewLine + Environment.NewLine;

        private static string Message(Exception exception, int wrongAnswers = 0)
        {
            var session = new ResetSession
            {
                PasswordResetPackage = new PasswordResetPackage { LockoutThreshold = 5 },
                WrongAnswerCount = wrongAnswers,
            };
            return new ErrorHandler(Texts, session).GetErrorMessage(exception);
        }

        /// <summary>
        /// Tries left is the threshold minus the wrong answers: 5−2 gives "3 tries left", 5−4 gives
        /// 1, which takes the singular entry, and 5−5 gives 0, which still uses the plural one.
        /// </summary>
        [Theory]
        [InlineData(4, "one try left")]
        [InlineData(2, "3 tries left")]
        [InlineData(5, "0 tries left")]
        public void WrongAnswerTellsTheAttemptsLeft(int wrongAnswers, string expected)
        {
            var fault = new FaultException<PasswordResetExceptionType>(PasswordResetExceptionType.WrongAnswer);

            Assert.Equal(expected, Message(fault, wrongAnswers));
        }

        /// <summary>
        /// Nested cases put the deciding exception innermost, so an outer Exception or
        /// CommunicationException must not decide the text; 99, a value with no enum member, comes
        /// out through the unknown-fault entry.
        /// </summary>
        public static TheoryData<Exception, string> Failures => new TheoryData<Exception, string>
        {
            { new TimeoutException(), "timeout" },
            { new Exception("outer", new CommunicationException("middle", new TimeoutException())), "timeout" },
            { new CommunicationException("outer", new WebException("refused")), "no server" },
            { new FaultException<ExceptionDetail>(new ExceptionDetail(new EndpointNotFoundException("gone"))), "no server" },
            { new FaultException<ExceptionDetail>(new ExceptionDetail(new ArgumentException("bad arg"))), "default" + Gap + "bad arg" },
            { new FaultException<PasswordResetExceptionType>((PasswordResetExceptionType)99), "unknown 99" },
            { new Exception("outer", new SerializationException("bad reply")), "incompatible" + Gap + "bad reply" },
            { new InvalidOperationException("boom"), "default" + Gap + "boom" },
        };

        [Theory]
        [MemberData(nameof(Failures))]
        public void InnermostExceptionPicksTheMessage(Exception exception, string expected)
        {
            Assert.Equal(expected, Message(exception));
        }
    }
}
