/*
 * Wraps a data-access audit item as a bindable row model. The constructor copies the item's
 * fields, using "N/A" for empty names and 0 for a missing stock quantity, and MapList does the
 * same for a whole list. Setting InventoryQTY marks the row checked and compares the count against
 * StockQTY, so StockQTY has to be set first. The change command asks for a new quantity in a text
 * alert and publishes a ChangeInventoryQTYMessage rather than setting the value itself. Translate
 * and Messenger are resolved lazily from the Mvx container and cached in static fields shared by
 * every instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Galnolio.MvvmCross.TranslatePlugin;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using QuaneTo.DataAccess;

namespace QuaneTo.Core
{
	public class AuditItemModel : BaseMvxNotifyPropertyChanged
	{
		public QuaneTo.DataAccess.AuditItem Item { get; set; }

		public string ItemName { get; set; }
		public string ItemId { get; set; }
		public DateTime? EventDateTime { get; set; }
		private bool isVisible = true;
		public bool IsVisible
		{
			get
			{
				return isVisible;
			}

			set
			{
				SetProperty(ref isVisible, value);
			}
		}

		private int stockQTY;
		public int StockQTY
		{
			get
			{
				return stockQTY;
			}
			set
			{
				SetProperty(ref stockQTY, value);
			}
		}

		/// <summary>
		/// Read-only display text: a null count gives "-", and a count of 7 gives "7".
		/// </summary>
		public string InventoryQTYText
		{
			get
			{
				if (inventoryQTY.HasValue)
				{
					return inventoryQTY.ToString();

				}

				return "-";
			}

		}

		private int? inventoryQTY;
		public int? InventoryQTY
		{
			get
			{
				return inventoryQTY;
			}
			set
			{
				SetProperty(ref inventoryQTY, value);
				// Setting null leaves IsChecked and HasAbnormalities as they were. With a stock of
				// 5, a count of 3 sets HasAbnormalities to true, and a count of 5 sets it to
				// false.
				if (inventoryQTY.HasValue)
				{
					IsChecked = true;
					if (value.Value != StockQTY)
					{
						HasAbnormalities = true;
					}
					else
					{
						HasAbnormalities = false;
					}
				}

				// InventoryQTYText has no setter or backing field, so bound views are only told it
				// changed from here.
				RaisePropertyChanged(() => InventoryQTYText);
			}
		}
		public string GTIN { get; set; }
		public List<string> GTINs { get; set; }
		public string Supplier { get; set; }
		public decimal InventoryCost { get; set; }
		public decimal CostDifference { get; set; }

		private AuditItemStatus status;
		public AuditItemStatus Status
		{
			get
			{
				return status;
			}

			set
			{
				SetProperty(ref status, value);
			}
		}


		/// <summary>
		/// Static, so the first resolved plugin is reused by all instances.
		/// </summary>
		private static ITranslatePlugin translate;
		/// <summary>
		/// The translation plugin
		/// </summary>
		public ITranslatePlugin Translate
		{
			get
			{
				if (translate == null)
				{
					translate = Mvx.Resolve<ITranslatePlugin>();
				}

				return translate;
			}
		}

		private bool hasAbnormalities;
		public bool HasAbnormalities
		{
			get
			{
				return hasAbnormalities;
			}

			set
			{
				SetProperty(ref hasAbnormalities, value);
			}
		}

		private bool isChecked;
		public bool IsChecked
		{
			get
			{
				return isChecked;
			}

			set
			{
				SetProperty(ref isChecked, value);
			}
		}

		private bool isEditable;
		public bool IsEditable
		{
			get
			{
				return isEditable;
			}

			set
			{
				SetProperty(ref isEditable, value);
			}
		}


		private bool isExpanded;
		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}

			set
			{
				SetProperty(ref isExpanded, value);
			}
		}

		[JsonIgnore]
		private static IMvxMessenger messenger;
		[JsonIgnore]
		public IMvxMessenger Messenger
		{
			get
			{
				if (messenger == null)
				{
					messenger = Mvx.Resolve<IMvxMessenger>();
				}

				return messenger;
			}
		}

		[JsonIgnore]
		private MvxCommand expandCommand;
		[JsonIgnore]
		public MvxCommand ExpandCommand
		{
			get
			{
				// Built once and cached, so every binding receives the same command object.
				if (expandCommand is null)
				{
					expandCommand = new MvxCommand(() =>
					{
						IsExpanded = !IsExpanded;
					});
				}
				return expandCommand;
			}
		}

		[JsonIgnore]
		private MvxCommand changeInventoryQTYCommand;
		[JsonIgnore]
		public MvxCommand ChangeInventoryQTYCommand
		{
			get
			{
				if (changeInventoryQTYCommand is null)
				{
					changeInventoryQTYCommand = new MvxCommand(() =>
					{
						var notificator = Mvx.Resolve<INotificator>();
						if (notificator != null)
						{
							// Starts as the stock quantity, which is also the alert's initial
							// text. The text-changed callback overwrites it, and the Accept
							// callback parses whatever it last held.
							string changedText = StockQTY.ToString();
							string title = "Set Inventory Quantity.";
							if (InventoryQTY.HasValue)
							{
								title = "Inventory Quantity already set. You will change the current value.";
							}
							notificator.ShowTextAlert(title,
												   "Cancel",
												   "Accept",
												   null,
												   () =>
												   {
													   int newQTY;
													   // Text that does not parse publishes nothing. A
													   // valid number is only published here; this handler
													   // does not change InventoryQTY.
													   if (int.TryParse(changedText, out newQTY))
													   {
														   Messenger.Publish(new ChangeInventoryQTYMessage(this, newQTY));
													   }
												   },
												  (text) =>
												  {
													  changedText = text;
												  },
												  null,
												  StockQTY.ToString(),
												  KeyboardType.Numbers);
						}

					});
				}
				return changeInventoryQTYCommand;
			}
		}


		public AuditItemModel()
		{
		}


		public AuditItemModel(QuaneTo.DataAccess.AuditItem auditItem) : this()
		{
			Item = auditItem;
			GTIN = auditItem.GTIN;
			GTINs = auditItem.Gtins;
			ItemId = auditItem.TradeItemID;
			ItemName = string.IsNullOrEmpty(auditItem.ItemName) ? "N/A" : auditItem.ItemName;
			Supplier = string.IsNullOrEmpty(auditItem.SupplierName) ? "N/A" : auditItem.SupplierName;
			// A missing quantity becomes 0, so any non-null inventory count other than 0 will be
			// flagged as abnormal.
			StockQTY = auditItem.TradeItemQuantity.HasValue ? auditItem.TradeItemQuantity.Value : 0;
			// Assigned after StockQTY because the setter compares against it. A stored count
			// therefore marks the row checked as soon as it is built.
			InventoryQTY = auditItem.InventoryQuantity;
		}

		public static List< AuditItemModel > MapList(List<QuaneTo.DataAccess.AuditItem> input)
		{
			var outList = new List<AuditItemModel>();
			// A null or empty input returns an empty list, never null.
			if (input != null && input.Any())
			{
				foreach (var item in input)
				{
					outList.Add(new AuditItemModel(item));
				}
			}
			return outList;
		}

	}
}
