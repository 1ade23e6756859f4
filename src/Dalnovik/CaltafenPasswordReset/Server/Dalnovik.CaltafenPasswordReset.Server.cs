namespace Dalnovik.CaltafenPasswordReset.Server {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ResetClient : System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>, Dalnovik.CaltafenPasswordReset.Server.IReset {
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginGetDefaultLanguageDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginGetPasswordPolicyDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginGetPasswordResetPackageDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginGetQuestionDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginPingDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginRequestMobileVerificationCodeDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginResetPasswordDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate onBeginUnlockUserDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndCloseDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndGetDefaultLanguageDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndGetPasswordPolicyDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndGetPasswordResetPackageDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndGetQuestionDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndOpenDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndPingDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndRequestMobileVerificationCodeDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndResetPasswordDelegate;
        
        private System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate onEndUnlockUserDelegate;
        
        private System.Threading.SendOrPostCallback onGetDefaultLanguageCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onGetPasswordPolicyCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onGetPasswordResetPackageCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onGetQuestionCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;

        private System.Threading.SendOrPostCallback onPingCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onRequestMobileVerificationCodeCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onResetPasswordCompletedDelegate;
        
        private System.Threading.SendOrPostCallback onUnlockUserCompletedDelegate;
        
        public ResetClient() {
        }
        
        public ResetClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginPing(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPing(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string Dalnovik.CaltafenPasswordReset.Server.IReset.EndPing(System.IAsyncResult result) {
            return base.Channel.EndPing(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginGetDefaultLanguage(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetDefaultLanguage(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string Dalnovik.CaltafenPasswordReset.Server.IReset.EndGetDefaultLanguage(System.IAsyncResult result) {
            return base.Channel.EndGetDefaultLanguage(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginGetPasswordResetPackage(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPasswordResetPackage(clientCallingContext, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Dalnovik.CaltafenPasswordReset.AdministrationEntities.PasswordResetPackage Dalnovik.CaltafenPasswordReset.Server.IReset.EndGetPasswordResetPackage(System.IAsyncResult result) {
            return base.Channel.EndGetPasswordResetPackage(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginRequestMobileVerificationCode(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRequestMobileVerificationCode(clientCallingContext, messageCodePrefix, sessionId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void Dalnovik.CaltafenPasswordReset.Server.IReset.EndRequestMobileVerificationCode(System.IAsyncResult result) {
            base.Channel.EndRequestMobileVerificationCode(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginGetQuestion(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string[] answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetQuestion(clientCallingContext, answersToPreviousQuestions, mobileCode, questionIndex, sessionId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string Dalnovik.CaltafenPasswordReset.Server.IReset.EndGetQuestion(System.IAsyncResult result) {
            return base.Channel.EndGetQuestion(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginGetPasswordPolicy(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPasswordPolicy(clientCallingContext, mobileCode, answers, sessionId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Dalnovik.CaltafenPasswordReset.AdministrationEntities.EffectivePasswordPolicy Dalnovik.CaltafenPasswordReset.Server.IReset.EndGetPasswordPolicy(System.IAsyncResult result) {
            return base.Channel.EndGetPasswordPolicy(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginUnlockUser(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUnlockUser(clientCallingContext, mobileCode, answers, sessionId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void Dalnovik.CaltafenPasswordReset.Server.IReset.EndUnlockUser(System.IAsyncResult result) {
            base.Channel.EndUnlockUser(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Dalnovik.CaltafenPasswordReset.Server.IReset.BeginResetPassword(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string newPassword, string sessionId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginResetPassword(clientCallingContext, mobileCode, answers, newPassword, sessionId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void Dalnovik.CaltafenPasswordReset.Server.IReset.EndResetPassword(System.IAsyncResult result) {
            base.Channel.EndResetPassword(result);
        }
        
        public event System.EventHandler<PingCompletedEventArgs> PingCompleted;
        
        public event System.EventHandler<GetDefaultLanguageCompletedEventArgs> GetDefaultLanguageCompleted;
        
        public event System.EventHandler<GetPasswordResetPackageCompletedEventArgs> GetPasswordResetPackageCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> RequestMobileVerificationCodeCompleted;
        
        public event System.EventHandler<GetQuestionCompletedEventArgs> GetQuestionCompleted;
        
        public event System.EventHandler<GetPasswordPolicyCompletedEventArgs> GetPasswordPolicyCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> UnlockUserCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> ResetPasswordCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        private System.IAsyncResult OnBeginPing(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginPing(callback, asyncState);
        }
        
        private object[] OnEndPing(System.IAsyncResult result) {
            string retVal = ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndPing(result);
            return new object[] {
                    retVal};
        }
        
        private void OnPingCompleted(object state) {
            if ((this.PingCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.PingCompleted(this, new PingCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PingAsync() {
            this.PingAsync(null);
        }
        
        public void PingAsync(object userState) {
            if ((this.onBeginPingDelegate == null)) {
                this.onBeginPingDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginPing);
            }
            if ((this.onEndPingDelegate == null)) {
                this.onEndPingDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndPing);
            }
            if ((this.onPingCompletedDelegate == null)) {
                this.onPingCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPingCompleted);
            }
            base.InvokeAsync(this.onBeginPingDelegate, null, this.onEndPingDelegate, this.onPingCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginGetDefaultLanguage(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginGetDefaultLanguage(callback, asyncState);
        }
        
        private object[] OnEndGetDefaultLanguage(System.IAsyncResult result) {
            string retVal = ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndGetDefaultLanguage(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetDefaultLanguageCompleted(object state) {
            if ((this.GetDefaultLanguageCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.GetDefaultLanguageCompleted(this, new GetDefaultLanguageCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetDefaultLanguageAsync() {
            this.GetDefaultLanguageAsync(null);
        }
        
        public void GetDefaultLanguageAsync(object userState) {
            if ((this.onBeginGetDefaultLanguageDelegate == null)) {
                this.onBeginGetDefaultLanguageDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginGetDefaultLanguage);
            }
            if ((this.onEndGetDefaultLanguageDelegate == null)) {
                this.onEndGetDefaultLanguageDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndGetDefaultLanguage);
            }
            if ((this.onGetDefaultLanguageCompletedDelegate == null)) {
                this.onGetDefaultLanguageCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDefaultLanguageCompleted);
            }
            base.InvokeAsync(this.onBeginGetDefaultLanguageDelegate, null, this.onEndGetDefaultLanguageDelegate, this.onGetDefaultLanguageCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginGetPasswordResetPackage(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginGetPasswordResetPackage(clientCallingContext, callback, asyncState);
        }
        
        private object[] OnEndGetPasswordResetPackage(System.IAsyncResult result) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.PasswordResetPackage retVal = ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndGetPasswordResetPackage(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPasswordResetPackageCompleted(object state) {
            if ((this.GetPasswordResetPackageCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPasswordResetPackageCompleted(this, new GetPasswordResetPackageCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPasswordResetPackageAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext) {
            this.GetPasswordResetPackageAsync(clientCallingContext, null);
        }
        
        public void GetPasswordResetPackageAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, object userState) {
            if ((this.onBeginGetPasswordResetPackageDelegate == null)) {
                this.onBeginGetPasswordResetPackageDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginGetPasswordResetPackage);
            }
            if ((this.onEndGetPasswordResetPackageDelegate == null)) {
                this.onEndGetPasswordResetPackageDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndGetPasswordResetPackage);
            }
            if ((this.onGetPasswordResetPackageCompletedDelegate == null)) {
                this.onGetPasswordResetPackageCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPasswordResetPackageCompleted);
            }
            base.InvokeAsync(this.onBeginGetPasswordResetPackageDelegate, new object[] {
                        clientCallingContext}, this.onEndGetPasswordResetPackageDelegate, this.onGetPasswordResetPackageCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginRequestMobileVerificationCode(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            string messageCodePrefix = ((string)(inValues[1]));
            string sessionId = ((string)(inValues[2]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginRequestMobileVerificationCode(clientCallingContext, messageCodePrefix, sessionId, callback, asyncState);
        }
        
        private object[] OnEndRequestMobileVerificationCode(System.IAsyncResult result) {
            ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndRequestMobileVerificationCode(result);
            return null;
        }
        
        private void OnRequestMobileVerificationCodeCompleted(object state) {
            if ((this.RequestMobileVerificationCodeCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.RequestMobileVerificationCodeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RequestMobileVerificationCodeAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId) {
            this.RequestMobileVerificationCodeAsync(clientCallingContext, messageCodePrefix, sessionId, null);
        }
        
        public void RequestMobileVerificationCodeAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, object userState) {
            if ((this.onBeginRequestMobileVerificationCodeDelegate == null)) {
                this.onBeginRequestMobileVerificationCodeDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginRequestMobileVerificationCode);
            }
            if ((this.onEndRequestMobileVerificationCodeDelegate == null)) {
                this.onEndRequestMobileVerificationCodeDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndRequestMobileVerificationCode);
            }
            if ((this.onRequestMobileVerificationCodeCompletedDelegate == null)) {
                this.onRequestMobileVerificationCodeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRequestMobileVerificationCodeCompleted);
            }
            base.InvokeAsync(this.onBeginRequestMobileVerificationCodeDelegate, new object[] {
                        clientCallingContext,
                        messageCodePrefix,
                        sessionId}, this.onEndRequestMobileVerificationCodeDelegate, this.onRequestMobileVerificationCodeCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginGetQuestion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            string[] answersToPreviousQuestions = ((string[])(inValues[1]));
            string mobileCode = ((string)(inValues[2]));
            int questionIndex = ((int)(inValues[3]));
            string sessionId = ((string)(inValues[4]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginGetQuestion(clientCallingContext, answersToPreviousQuestions, mobileCode, questionIndex, sessionId, callback, asyncState);
        }
        
        private object[] OnEndGetQuestion(System.IAsyncResult result) {
            string retVal = ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndGetQuestion(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetQuestionCompleted(object state) {
            if ((this.GetQuestionCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.GetQuestionCompleted(this, new GetQuestionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetQuestionAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string[] answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId) {
            this.GetQuestionAsync(clientCallingContext, answersToPreviousQuestions, mobileCode, questionIndex, sessionId, null);
        }
        
        public void GetQuestionAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string[] answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, object userState) {
            if ((this.onBeginGetQuestionDelegate == null)) {
                this.onBeginGetQuestionDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginGetQuestion);
            }
            if ((this.onEndGetQuestionDelegate == null)) {
                this.onEndGetQuestionDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndGetQuestion);
            }
            if ((this.onGetQuestionCompletedDelegate == null)) {
                this.onGetQuestionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetQuestionCompleted);
            }
            base.InvokeAsync(this.onBeginGetQuestionDelegate, new object[] {
                        clientCallingContext,
                        answersToPreviousQuestions,
                        mobileCode,
                        questionIndex,
                        sessionId}, this.onEndGetQuestionDelegate, this.onGetQuestionCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginGetPasswordPolicy(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            string mobileCode = ((string)(inValues[1]));
            string[] answers = ((string[])(inValues[2]));
            string sessionId = ((string)(inValues[3]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginGetPasswordPolicy(clientCallingContext, mobileCode, answers, sessionId, callback, asyncState);
        }
        
        private object[] OnEndGetPasswordPolicy(System.IAsyncResult result) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.EffectivePasswordPolicy retVal = ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndGetPasswordPolicy(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPasswordPolicyCompleted(object state) {
            if ((this.GetPasswordPolicyCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPasswordPolicyCompleted(this, new GetPasswordPolicyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPasswordPolicyAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId) {
            this.GetPasswordPolicyAsync(clientCallingContext, mobileCode, answers, sessionId, null);
        }
        
        public void GetPasswordPolicyAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, object userState) {
            if ((this.onBeginGetPasswordPolicyDelegate == null)) {
                this.onBeginGetPasswordPolicyDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginGetPasswordPolicy);
            }
            if ((this.onEndGetPasswordPolicyDelegate == null)) {
                this.onEndGetPasswordPolicyDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndGetPasswordPolicy);
            }
            if ((this.onGetPasswordPolicyCompletedDelegate == null)) {
                this.onGetPasswordPolicyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPasswordPolicyCompleted);
            }
            base.InvokeAsync(this.onBeginGetPasswordPolicyDelegate, new object[] {
                        clientCallingContext,
                        mobileCode,
                        answers,
                        sessionId}, this.onEndGetPasswordPolicyDelegate, this.onGetPasswordPolicyCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginUnlockUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            string mobileCode = ((string)(inValues[1]));
            string[] answers = ((string[])(inValues[2]));
            string sessionId = ((string)(inValues[3]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginUnlockUser(clientCallingContext, mobileCode, answers, sessionId, callback, asyncState);
        }
        
        private object[] OnEndUnlockUser(System.IAsyncResult result) {
            ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndUnlockUser(result);
            return null;
        }
        
        private void OnUnlockUserCompleted(object state) {
            if ((this.UnlockUserCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.UnlockUserCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UnlockUserAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId) {
            this.UnlockUserAsync(clientCallingContext, mobileCode, answers, sessionId, null);
        }
        
        public void UnlockUserAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, object userState) {
            if ((this.onBeginUnlockUserDelegate == null)) {
                this.onBeginUnlockUserDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginUnlockUser);
            }
            if ((this.onEndUnlockUserDelegate == null)) {
                this.onEndUnlockUserDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndUnlockUser);
            }
            if ((this.onUnlockUserCompletedDelegate == null)) {
                this.onUnlockUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnlockUserCompleted);
            }
            base.InvokeAsync(this.onBeginUnlockUserDelegate, new object[] {
                        clientCallingContext,
                        mobileCode,
                        answers,
                        sessionId}, this.onEndUnlockUserDelegate, this.onUnlockUserCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginResetPassword(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext)(inValues[0]));
            string mobileCode = ((string)(inValues[1]));
            string[] answers = ((string[])(inValues[2]));
            string newPassword = ((string)(inValues[3]));
            string sessionId = ((string)(inValues[4]));
            return ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).BeginResetPassword(clientCallingContext, mobileCode, answers, newPassword, sessionId, callback, asyncState);
        }
        
        private object[] OnEndResetPassword(System.IAsyncResult result) {
            ((Dalnovik.CaltafenPasswordReset.Server.IReset)(this)).EndResetPassword(result);
            return null;
        }
        
        private void OnResetPasswordCompleted(object state) {
            if ((this.ResetPasswordCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.ResetPasswordCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ResetPasswordAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string newPassword, string sessionId) {
            this.ResetPasswordAsync(clientCallingContext, mobileCode, answers, newPassword, sessionId, null);
        }
        
        public void ResetPasswordAsync(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string newPassword, string sessionId, object userState) {
            if ((this.onBeginResetPasswordDelegate == null)) {
                this.onBeginResetPasswordDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginResetPassword);
            }
            if ((this.onEndResetPasswordDelegate == null)) {
                this.onEndResetPasswordDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndResetPassword);
            }
            if ((this.onResetPasswordCompletedDelegate == null)) {
                this.onResetPasswordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnResetPasswordCompleted);
            }
            base.InvokeAsync(this.onBeginResetPasswordDelegate, new object[] {
                        clientCallingContext,
                        mobileCode,
                        answers,
                        newPassword,
                        sessionId}, this.onEndResetPasswordDelegate, this.onResetPasswordCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override Dalnovik.CaltafenPasswordReset.Server.IReset CreateChannel() {
            return new ResetClientChannel(this);
        }
        
        private class ResetClientChannel : System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset>.ChannelBase<Dalnovik.CaltafenPasswordReset.Server.IReset>, Dalnovik.CaltafenPasswordReset.Server.IReset {
            
            public ResetClientChannel(System.ServiceModel.ClientBase<Dalnovik.CaltafenPasswordReset.Server.IReset> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginPing(System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[0];
                System.IAsyncResult _result = base.BeginInvoke("Ping", _args, callback, asyncState);
                return _result;
            }
            
            public string EndPing(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("Ping", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetDefaultLanguage(System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[0];
                System.IAsyncResult _result = base.BeginInvoke("GetDefaultLanguage", _args, callback, asyncState);
                return _result;
            }
            
            public string EndGetDefaultLanguage(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("GetDefaultLanguage", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPasswordResetPackage(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = clientCallingContext;
                System.IAsyncResult _result = base.BeginInvoke("GetPasswordResetPackage", _args, callback, asyncState);
                return _result;
            }
            
            public Dalnovik.CaltafenPasswordReset.AdministrationEntities.PasswordResetPackage EndGetPasswordResetPackage(System.IAsyncResult result) {
                object[] _args = new object[0];
                Dalnovik.CaltafenPasswordReset.AdministrationEntities.PasswordResetPackage _result = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.PasswordResetPackage)(base.EndInvoke("GetPasswordResetPackage", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginRequestMobileVerificationCode(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string messageCodePrefix, string sessionId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = clientCallingContext;
                _args[1] = messageCodePrefix;
                _args[2] = sessionId;
                System.IAsyncResult _result = base.BeginInvoke("RequestMobileVerificationCode", _args, callback, asyncState);
                return _result;
            }
            
            public void EndRequestMobileVerificationCode(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("RequestMobileVerificationCode", _args, result);
            }
            
            public System.IAsyncResult BeginGetQuestion(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string[] answersToPreviousQuestions, string mobileCode, int questionIndex, string sessionId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = clientCallingContext;
                _args[1] = answersToPreviousQuestions;
                _args[2] = mobileCode;
                _args[3] = questionIndex;
                _args[4] = sessionId;
                System.IAsyncResult _result = base.BeginInvoke("GetQuestion", _args, callback, asyncState);
                return _result;
            }
            
            public string EndGetQuestion(System.IAsyncResult result) {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("GetQuestion", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPasswordPolicy(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = clientCallingContext;
                _args[1] = mobileCode;
                _args[2] = answers;
                _args[3] = sessionId;
                System.IAsyncResult _result = base.BeginInvoke("GetPasswordPolicy", _args, callback, asyncState);
                return _result;
            }
            
            public Dalnovik.CaltafenPasswordReset.AdministrationEntities.EffectivePasswordPolicy EndGetPasswordPolicy(System.IAsyncResult result) {
                object[] _args = new object[0];
                Dalnovik.CaltafenPasswordReset.AdministrationEntities.EffectivePasswordPolicy _result = ((Dalnovik.CaltafenPasswordReset.AdministrationEntities.EffectivePasswordPolicy)(base.EndInvoke("GetPasswordPolicy", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUnlockUser(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string sessionId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = clientCallingContext;
                _args[1] = mobileCode;
                _args[2] = answers;
                _args[3] = sessionId;
                System.IAsyncResult _result = base.BeginInvoke("UnlockUser", _args, callback, asyncState);
                return _result;
            }
            
            public void EndUnlockUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("UnlockUser", _args, result);
            }
            
            public System.IAsyncResult BeginResetPassword(Dalnovik.CaltafenPasswordReset.AdministrationEntities.ClientCallingContext clientCallingContext, string mobileCode, string[] answers, string newPassword, string sessionId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[5];
                _args[0] = clientCallingContext;
                _args[1] = mobileCode;
                _args[2] = answers;
                _args[3] = newPassword;
                _args[4] = sessionId;
                System.IAsyncResult _result = base.BeginInvoke("ResetPassword", _args, callback, asyncState);
                return _result;
            }
            
            public void EndResetPassword(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("ResetPassword", _args, result);
            }
        }
    }
}
