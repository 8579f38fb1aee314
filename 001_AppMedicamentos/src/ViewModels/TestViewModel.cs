/*
 * Builds a fixed in-memory list of ten electronic formulas dated relative to now and tracks which
 * ones the user has selected. LoadItems runs from the constructor and fills ElectronicFormulas.
 * UpdateList makes only the chosen item visible, and UpdateListSelected toggles an item in or out
 * of ElectronicFormulasSelecteds by id. ContinuePageCommand reports how many items are selected.
 * No request is made, although the API service and log are set up as in the other view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AppMedicamentos.Helpers;
using AppMedicamentos.Models;
using AppMedicamentos.Models.Orders;
using AppMedicamentos.Services;
using AppMedicamentos.Soporte.Framework.Constants;
using AppMedicamentos.ViewModels.Orders;
using Xamarin.Forms;

namespace AppMedicamentos.ViewModels
{
    public class TestViewModel : BaseViewModel
    {
        #region Services
        readonly ApiService apiService;
        #endregion
        #region Attributes

        /// <summary>
        /// Backs SizeFrame; nothing in this class reads or writes it.
        /// </summary>
        private Rectangle sizeFrame;
        private string messageTitle;
        private List<ElectronicFormulaItemViewModel> electronicFormulas;
        /// <summary>
        /// The user's current selection, kept separate from the full list and changed in place by
        /// UpdateListSelected.
        /// </summary>
        private List<ElectronicFormulaItemViewModel> electronicFormulasSelecteds;

        #endregion

        #region Commands

        public ICommand ContinuePageCommand
        {
            get { return new Command(ContinuePage); }
        }

        private async void ContinuePage(object obj)
        {
            // Select is deferred, and Count enumerates it when the message is built, so the number
            // reflects every toggle made so far; selecting ids "2" and "5" shows "Seleccionó [2]
            // formulas".
            var ids = ElectronicFormulasSelecteds.Select(s => s.FormulaID);

            await MessagesHelper.ShowMessage(string.Format("Seleccionó [{0}] formulas", ids.Count()));
        }

        #endregion

        #region Methods

        public TestViewModel()
        {
            apiService = new ApiService();
            this._urls = new UrlMedicamentos();
            Log = new AppMedicamentos.Services.Log(this.apiService, this._urls);

            // Created before LoadItems so the selection list is never null once the constructor
            // finishes.
            this.ElectronicFormulasSelecteds = new List<ElectronicFormulaItemViewModel>();
            LoadItems();
        }


        public string MessageTitle 
        { 
            get 
            { 
                return this.messageTitle; 
            } 
            set
            {
                SetProperty(ref messageTitle, value);
            }
        }

        public List<ElectronicFormulaItemViewModel> ElectronicFormulas
        {
            get
            {
                return this.electronicFormulas;
            }
            set
            {
                SetProperty(ref electronicFormulas, value);
            }
        }

        /// <summary>
        /// The setter assigns the field without SetProperty, and UpdateListSelected changes the
        /// list in place without ever replacing it.
        /// </summary>
        public List<ElectronicFormulaItemViewModel> ElectronicFormulasSelecteds
        {
            get
            {
                return this.electronicFormulasSelecteds;
            }
            set
            {
                electronicFormulasSelecteds = value;
            }
        }

        public Rectangle SizeFrame
        {
            get { return this.sizeFrame; }
            set { SetProperty(ref this.sizeFrame, value); }
        }


        /// <summary>
        /// Each formula with id k is dated 11 − k days ago; for example, id "4" uses AddDays(-7).
        /// The dates are formatted with ToShortDateString, which follows the current culture.
        /// </summary>
        private void LoadItems()
        {
            List<ElectronicFormulaItemViewModel> electronicFormulaItemViewModels = 
                new List<ElectronicFormulaItemViewModel>();

            // The two detail lists hold the same values as separate instances. Formulas hold these
            // lists by reference, so changing an entry through one formula changes it for every
            // formula sharing that list.
            List<ElectronicFormulaItemDetailModel> electronicFormulaDetail1 =
                new List<ElectronicFormulaItemDetailModel>()
                {
                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD1",
                        DrugName = "Acetaminofen",
                        Quantity = 4,
                        ValidityDate = DateTime.Now.AddDays(-10)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD2",
                        DrugName = "Ibuprofeno",
                        Quantity = 8,
                        ValidityDate = DateTime.Now.AddDays(-9)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD3",
                        DrugName = "Diclofenaco",
                        Quantity = 13,
                        ValidityDate = DateTime.Now.AddDays(-8)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD4",
                        DrugName = "Hiosina",
                        Quantity = 5,
                        ValidityDate = DateTime.Now.AddDays(-7)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD5",
                        DrugName = "Metocargamolé",
                        Quantity = 16,
                        ValidityDate = DateTime.Now.AddDays(-6)
                    },
                };

            // Used only by formulas "5" and "10"; the other eight share the first list.
            List<ElectronicFormulaItemDetailModel> electronicFormulaDetail2 =
                new List<ElectronicFormulaItemDetailModel>()
                {
                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD1",
                        DrugName = "Acetaminofen",
                        Quantity = 4,
                        ValidityDate = DateTime.Now.AddDays(-10)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD2",
                        DrugName = "Ibuprofeno",
                        Quantity = 8,
                        ValidityDate = DateTime.Now.AddDays(-9)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD3",
                        DrugName = "Diclofenaco",
                        Quantity = 13,
                        ValidityDate = DateTime.Now.AddDays(-8)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD4",
                        DrugName = "Hiosina",
                        Quantity = 5,
                        ValidityDate = DateTime.Now.AddDays(-7)
                    },

                    new ElectronicFormulaItemDetailModel()
                    {
                        Code = "COD5",
                        DrugName = "Metocargamolé",
                        Quantity = 16,
                        ValidityDate = DateTime.Now.AddDays(-6)
                    },
                };

            //Add 10 items
            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-10).ToShortDateString(),
                FormulaID = "1",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-9).ToShortDateString(),
                FormulaID = "2",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-8).ToShortDateString(),
                FormulaID = "3",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-7).ToShortDateString(),
                FormulaID = "4",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-6).ToShortDateString(),
                FormulaID = "5",
                FormulaDetail = electronicFormulaDetail2
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-5).ToShortDateString(),
                FormulaID = "6",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-4).ToShortDateString(),
                FormulaID = "7",
                FormulaDetail = electronicFormulaDetail1
            });

            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-3).ToShortDateString(),
                FormulaID = "8",
                FormulaDetail = electronicFormulaDetail1
            });
            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-2).ToShortDateString(),
                FormulaID = "9",
                FormulaDetail = electronicFormulaDetail1
            });
            electronicFormulaItemViewModels.Add(new ElectronicFormulaItemViewModel()
            {
                FormulaDate = DateTime.Now.AddDays(-1).ToShortDateString(),
                FormulaID = "10",
                FormulaDetail = electronicFormulaDetail2
            });

            // The list is assigned once, whole, through SetProperty after every item has been
            // added.
            this.ElectronicFormulas = electronicFormulaItemViewModels;
        }

        /// <summary>
        /// Finds itemSelected with Equals, then sets IsVisible to true on every element equal to it
        /// and to false on all others. If itemSelected is not in the list, nothing changes and the
        /// earlier visibility stays.
        /// </summary>
        public void UpdateList(ElectronicFormulaItemViewModel itemSelected)
        {
            var item = ElectronicFormulas.FirstOrDefault(f => f.Equals(itemSelected));

            if (item != null)
            {
                foreach (var i in ElectronicFormulas)
                {
                    if (i.Equals(item))
                    {
                        i.IsVisible = true;
                    }
                    else
                    {
                        i.IsVisible = false;
                    }
                }
            }
        }

        public void UpdateListSelected(string selectedId)
        {
            // Finds the first formula whose FormulaID equals selectedId; an unknown id changes
            // nothing.
            var item = ElectronicFormulas.FirstOrDefault(d => d.FormulaID.Equals(selectedId));

            if (item != null)
            {
                // Toggle: calling twice with "3" first adds formula 3 and then removes it, and
                // membership is checked with Equals, as Remove does.
                if (ElectronicFormulasSelecteds.Exists(es => es.Equals(item)))
                {
                    ElectronicFormulasSelecteds.Remove(item);
                }
                else
                {
                    ElectronicFormulasSelecteds.Add(item);
                }
            }
        }

        #endregion
    }
}
