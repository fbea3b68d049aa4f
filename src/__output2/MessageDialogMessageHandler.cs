/*
 * Shows a server-sent dialog whose appearance comes from bit flags in mode. Messages on a table
 * connection are shown in that table's context, and all others in the dashboard context. On the
 * dashboard, bit 0x80 closes the connection and no dialog is shown. Otherwise, data -1 selects the
 * out-of-chips window, and any other value selects a plain message dialog typed by the low three
 * bits.
 */
using System.IO;

public class MessageDialogMessageHandler : MessageHandler
{
    public MessageDialogMessageHandler(Connection connection) : base(connection)
	{
	}

	protected override void HandleInternal(BinaryReader reader)
	{
	    base.HandleInternal(reader);
	    int mode = reader.ReadInt32();
	    string text = reader.ReadUTFString();
		int data = reader.ReadInt32();

	    // The table's GID becomes the window context, and the dashboard context is the fallback
	    // for non-table connections.
	    string tableGID = (_connection is TableConnection) ?
	        (_connection as TableConnection).TableGID :
	        "CONTEXT_DASHBOARD";

        // Bit 0x80 has two meanings. With mode 0x81 the dashboard closes its connection, while a
        // table shows a mandatory info dialog.
        bool isBolt = tableGID == "CONTEXT_DASHBOARD" &&
            (mode & 0x80) != 0;
        if (isBolt)
        {
            _connection.Close();
            return;
        }

        IWindow window = CreateWindowView(tableGID, mode, data, text);

        if (tableGID != "CONTEXT_DASHBOARD")
        {
            Singleton<WindowsManager>.Instance.ShowWindow(window, tableGID);
        }
        else
        {
            Singleton<WindowsManager>.Instance.ShowWindow(window);
        }
	}

    private DialogType GetDialogType(int mode)
    {
        const int DLG_TYPE_MASK = 0x07;
        // The low three bits pick the type: 1 gives info, 2 gives warning, and 0 or 3 to 7 give
        // error. For example, mode 0x82 gives a warning.
        switch (mode & DLG_TYPE_MASK)
        {
            case 1:
                return DialogType.DLG_INFO;
            case 2:
                return DialogType.DLG_WARNING;
            case 3:
            case 4:
            default:
                return DialogType.DLG_ERROR;
        }
    }

    private IWindow CreateWindowView(string tableGID, int mode, int data, string text)
    {
        const int DLG_DATA_OUT_OF_CHIPS = -1;
        const int DLG_FLAG_MANDATORY = 0x80;

        // Only data -1 selects the out-of-chips window; every other value gives a message dialog.
        switch (data)
        {
            case DLG_DATA_OUT_OF_CHIPS:
                // Bit 0x80 means the window can only be closed by the user confirming it.
                bool isConfirmationMandatory = (mode & DLG_FLAG_MANDATORY) != 0;
                return Singleton<WindowViewFactory>.Instance.CreateOutOfGamechipsWindow(
                    text, isConfirmationMandatory, tableGID);

            default:
                bool isClosedByConfirmation = (mode & DLG_FLAG_MANDATORY) != 0;
                DialogType dialogType = GetDialogType(mode);
                return Singleton<WindowViewFactory>.Instance.CreateMessageDialogWindow(
                    text, dialogType, isClosedByConfirmation, tableGID);
        }
    }
}
