/*
 * Sends a contact-us message and returns a success flag.
 */
using ELLEDEX.Shared.Models;

namespace ELLEDEX.Client.Shared.Services.Interface;

public interface IContactUsService
{
	Task<bool> SendContactUs(ContactUsMsg contactUsMsg);
}
