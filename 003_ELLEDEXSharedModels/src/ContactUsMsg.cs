/*
 * A contact message in which all five fields are required. When the model is validated, data
 * annotations also check the phone and e-mail formats.
 */
using System.ComponentModel.DataAnnotations;

namespace ELLEDEX.Shared.Models;

public class ContactUsMsg
{
    [Required]
    public string FirstName { get; set; } = string.Empty;

    [Required]
    public string LastName { get; set; } = string.Empty;

    [Required]
    [Phone]
    public string Phone { get; set; } = string.Empty;

    [Required]
    [EmailAddress]
    public string EmailAddress { get; set; } = string.Empty;

    [Required]
    public string Message { get; set; } = string.Empty;
}
