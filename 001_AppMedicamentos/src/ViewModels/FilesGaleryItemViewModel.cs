/*
 * Backs one entry in a gallery of attached files, with a delete command and a preview command that
 * both take the entry itself as their parameter. Deleting hands the entry to
 * MainViewModel.OrderTakePhoto.DeleteFile. Previewing rejects PDF files with an alert; for other
 * files it trims the Android image path, then opens WatchImagePage over a new WatchImageViewModel.
 * Preview errors are caught, shown as a toast and logged.
 */
using AppMedicamentos.Helpers;
using AppMedicamentos.Interface;
using AppMedicamentos.Models;
using AppMedicamentos.Services;
using AppMedicamentos.Views.Orders;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class FilesGaleryItemViewModel : FilesGaleryModel
    {
        #region Directives
        private readonly ILog Log;
        #endregion

        #region CommandProperties

        public ICommand DeleteFileCommand => new Command(DeleteFile);
        public ICommand WatchFileCommand => new Command(WatchFile);

        #endregion

        #region Constructor

        public FilesGaleryItemViewModel()
        {
            Log = new Log();
        }
        #endregion

        #region Methods
        private void DeleteFile(object obj)
        {
            // The as cast yields null for any other parameter type, and that null is passed on to
            // DeleteFile.
            FilesGaleryItemViewModel entity = obj as FilesGaleryItemViewModel;
            var mainViewModel = MainViewModel.GetInstance();
            mainViewModel.OrderTakePhoto.DeleteFile(entity);
        }
        private async void WatchFile(object obj)
        {
            try
            {
                FilesGaleryItemViewModel entity = obj as FilesGaleryItemViewModel;
                // The extension is taken from Name, not ImagePath, and the comparison below is
                // case-sensitive, so a name ending in .PDF is not treated as a PDF.
                var file = new FileInfo(entity.Name);
                if (Device.RuntimePlatform.Equals("Android"))
                {
                    string startString = "root_path";
                    if (entity.ImagePath.Contains(startString))
                    {
                        // Keeps only the text after the first root_path. For
                        // abc/root_path/sd/img.jpg, startIndex is 4 + 9 = 13 and length is 24 - 13
                        // = 11, giving /sd/img.jpg. The entry is changed in place, so a second
                        // preview finds no marker and leaves the path as it is.
                        int startIndex = entity.ImagePath.IndexOf(startString) + startString.Length;
                        int endIndex = entity.ImagePath.Length;
                        int length = endIndex - startIndex;

                        entity.ImagePath = entity.ImagePath.Substring(startIndex, length);
                    }
                }

                if (file.Extension.Equals(".pdf"))
                {
                    await Application.Current.MainPage.DisplayAlert("Alerta", "El formato pdf no es posible visualizar.", "Aceptar");
                    
                }
                else
                {
                    var mainViewModel = MainViewModel.GetInstance();
                    mainViewModel.WatchImage = new WatchImageViewModel(entity, true);
                    await mainViewModel.NavigationHandler.PushAsync(new WatchImagePage(), true);
                }
                
            }
            catch (Exception e)
            {
                // Any failure, including a null entry, ends here with a toast and a log entry
                // instead of leaving the method.
                MessagesHelper.Toast("No fue posible pre-visualizar el archivo");
                await Log.TraceLogError("Error en FilesGaleryItemViewModel/WatchFile", e);
            }
        }
        #endregion
    }
}
