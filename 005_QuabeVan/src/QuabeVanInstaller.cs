using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;

namespace QuabeVan
{
	/// <summary>
	/// QuabeVanInstaller Installer
	/// </summary>
	[RunInstaller(true)]
	public class QuabeVanInstaller : Installer
	{
		private IContainer components;

		#region Installer Constructors

		public QuabeVanInstaller()
		{
			this.InitializeComponent();
		}

			#endregion

			#region Event Handlers

			/// <summary>
			/// Occurs when the install transaction has completed
			/// </summary>
			private void QuabeVanInstaller_AfterInstall(object sender, InstallEventArgs e)
			{


		}

			#endregion

			#region Dispose Method

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

			#endregion

				#region Designer

				#region Visual Studio .NET Designer

		private ServiceProcessInstaller serviceProcessInstaller1;
		private ServiceInstaller serviceInstaller1;

		/// <summary>
		/// This method is required for Visual Studio's Component Designer.
		/// It can be modified using Visual Studio's Code Editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.serviceProcessInstaller1 = new ServiceProcessInstaller();
			this.serviceInstaller1 = new ServiceInstaller();

			// 
			// serviceProcessInstaller1
			// 
			this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
			this.serviceProcessInstaller1.Password = null;
			this.serviceProcessInstaller1.Username = null;
			// 
			// serviceInstaller1
			// 
			this.serviceInstaller1.Description = "Pelterel network Server";
			this.serviceInstaller1.DisplayName = "QuabeVan";
			this.serviceInstaller1.ServiceName = "UOService";
			this.serviceInstaller1.StartType = ServiceStartMode.Automatic;

			// 
			// Installer1
			// 
			this.Installers.AddRange(new Installer[] { this.serviceProcessInstaller1, this.serviceInstaller1 });
		}

				#endregion
			#endregion

	}
}
