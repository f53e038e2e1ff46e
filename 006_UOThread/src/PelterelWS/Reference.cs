using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace UOThread.PelterelWS {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ExpiratorSoap", Namespace="http://pelterel.example/")]
    public partial class Expirator : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback CheckNameChangedOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckExpirationOperationCompleted;
        
        /// <remarks/>
        public Expirator() {
            this.Url = global::UOThread.Properties.Settings.Default.UOThread_PelterelWS_Expirator;
        }
        
        /// <remarks/>
        public event CheckNameChangedCompletedEventHandler CheckNameChangedCompleted;
        
        /// <remarks/>
        public event CheckExpirationCompletedEventHandler CheckExpirationCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://pelterel.example/CheckNameChanged", RequestNamespace="http://pelterel.example/", ResponseNamespace="http://pelterel.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckNameChanged([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UOThread.PelterelWS.InfoObject io) {
            object[] results = this.Invoke("CheckNameChanged", new object[] {
                        io});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCheckNameChanged(UOThread.PelterelWS.InfoObject io, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckNameChanged", new object[] {
                        io}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndCheckNameChanged(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckNameChangedAsync(UOThread.PelterelWS.InfoObject io, object userState) {
            if ((this.CheckNameChangedOperationCompleted == null)) {
                this.CheckNameChangedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckNameChangedOperationCompleted);
            }
            this.InvokeAsync("CheckNameChanged", new object[] {
                        io}, this.CheckNameChangedOperationCompleted, userState);
        }
        
        private void OnCheckNameChangedOperationCompleted(object arg) {
            if ((this.CheckNameChangedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckNameChangedCompleted(this, new CheckNameChangedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://pelterel.example/CheckExpiration", RequestNamespace="http://pelterel.example/", ResponseNamespace="http://pelterel.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckExpiration([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] UOThread.PelterelWS.InfoObject io, out System.DateTime newExpiration, out int newLimit) {
            object[] results = this.Invoke("CheckExpiration", new object[] {
                        io});
            newExpiration = ((System.DateTime)(results[1]));
            newLimit = ((int)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCheckExpiration(UOThread.PelterelWS.InfoObject io, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckExpiration", new object[] {
                        io}, callback, asyncState);
        }
        
        /// <remarks/>
        public bool EndCheckExpiration(System.IAsyncResult asyncResult, out System.DateTime newExpiration, out int newLimit) {
            object[] results = this.EndInvoke(asyncResult);
            newExpiration = ((System.DateTime)(results[1]));
            newLimit = ((int)(results[2]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CheckExpirationAsync(UOThread.PelterelWS.InfoObject io, object userState) {
            if ((this.CheckExpirationOperationCompleted == null)) {
                this.CheckExpirationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckExpirationOperationCompleted);
            }
            this.InvokeAsync("CheckExpiration", new object[] {
                        io}, this.CheckExpirationOperationCompleted, userState);
        }
        
        private void OnCheckExpirationOperationCompleted(object arg) {
            if ((this.CheckExpirationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CheckExpirationCompleted(this, new CheckExpirationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void CheckNameChangedCompletedEventHandler(object sender, CheckNameChangedCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void CheckExpirationCompletedEventHandler(object sender, CheckExpirationCompletedEventArgs e);
}
