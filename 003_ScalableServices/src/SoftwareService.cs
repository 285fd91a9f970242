/*
 * Reports client and controller versions and drives a software update and reboot through the
 * controller's REST API. CheckUpdating stores the download's UpdateFileInfo, and Update relies on
 * it for the file name. So Update needs a prior CheckUpdating.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using CommonServiceLocator;
using Prism.Services;
using Scalable.Drivers;
using Scalable.Dtos;
using Scalable.Models;

namespace Scalable.Services
{
	public class SoftwareService : ISoftwareService
	{		
		readonly IControllerClient controller;
		readonly IRestClient rest;
		readonly IDownloadClient download;
		public UpdateFileInfo UpdateFileInfo;
		
		public SoftwareService(IControllerClient controller, IRestClient client, IDownloadClient download)
        {
			this.controller = controller;
			this.rest = client;
			this.download = download;
		}

		public string GetClientVersion()
        {
			var assembly = GetType().GetTypeInfo().Assembly;			
			AssemblyName assemblyName = new AssemblyName(assembly.FullName);
			var version = assemblyName.Version;
			return $"{version.Major}.{version.Minor}.{version.Build}";
		}

		public string GetServerVersion()
        {
			return controller.Version;
        }

		public string GetBuilding()
        {
			return controller.Building;
        }

		public async Task<bool> CheckUpdating()
        {
			UpdateFileInfo = await download.GetUpdateInfo();
            
			// Keeps the fetched info in the public field for a later Update call.
			return UpdateFileInfo.CompareVersion(controller.Version);
		}

		public async Task<bool> Update()
        {
			var file = await download.GetUpdateFile();
			if (file == null)
				return false;

			// Saves the download through the platform file manager under the update's name, then
			// reads it back and Base64-encodes it for the request body.
			await ServiceLocator.Current.GetInstance<IDependencyService>().Get<IFileManager>().Save(UpdateFileInfo.Name, file);

			var content = System.Convert.ToBase64String(ServiceLocator.Current.GetInstance<IDependencyService>().Get<IFileManager>().Read(UpdateFileInfo.Name));

			var dto = new SoftwareUpdateDto
			{
				Available = true,
				Size = content.Length,
				Content = content
			};

			// This sets the shared client's timeout, which stays in force for later calls on it.
			rest.Timeout = 180; //3 minutes
			var res = await rest.PostAsync<SoftwareUpdateDto, SoftwareUpdateDto>($"SoftwareUpdates", dto);
			// True only when the POST returned a result.
			return res.IsSome;
		}

		public async Task<bool> Reboot()
        {
			var dto = new ServiceActionDto
			{
				ActionMode = ActionMode.Reboot
			};

			var res = await rest.PutAsync<ServiceActionDto, ServiceActionDto>($"ServiceActions", dto);
			return res.IsSome;
		}
	}
}
