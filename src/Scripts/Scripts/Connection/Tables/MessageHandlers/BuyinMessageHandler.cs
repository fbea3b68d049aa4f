/*
 * Reads a buy-in ticket and copies its minimum, maximum and money-on-table values into the table's
 * buy-in window model, marking it initialized as a plain buy-in.
 */
using System.IO;
using UnityEngine;

public class BuyinMessageHandler : TableConnectionMessageHandler
{
	public BuyinMessageHandler(TableConnection tableConnection) : base(tableConnection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
		base.HandleInternal(reader);

		var buyin = new TicketBuyin();
		buyin.Deserialize(reader);
		
		var viewModel = GameTableLogic.BuyInWindowModel;
		viewModel.Initialized = true;
		viewModel.Type.Value = BuyInType.BUY_IN;
		viewModel.MinValue.Value = buyin.MinRequired;
		viewModel.MaxValue.Value = buyin.MaxAllowed;
		viewModel.MoneyOnTable.Value = buyin.MoneyOnTable;

		// The model is filled even when the factory returns no window; the window is shown only
		// when one is created.
		BuyInWindowView buyInWindowView = WindowViewFactory.Instance.CreateBuyInWindow(GameTableLogic.TableGID);
		if (buyInWindowView != null)
		{
			WindowsManager.Instance.ShowWindow(buyInWindowView, buyInWindowView.Model.TableGID);
		}
	}
}
