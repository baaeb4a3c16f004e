/*
 * ChatBotDataResponse groups three parts: the user's contact data, the chat session in ChatBotData
 * with its nested OrderDetails, and QuoteData. QuoteData has the same four members as MailReqBody,
 * and its InputData is one string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class ChatBotDataResponse
{
    public UserData UserData { get; set; }

    public ChatBotData ChatBotData { get; set; }
    
    public QuoteData QuoteData { get; set; }
}

public class ChatBotData
{
    public string ConversationId { get; set; }
    public string CompanyCode { get; set; }
    public string UserId { get; set; }
    public bool IsFileUploaded { get; set; }
    public string FileName { get; set; }
    /// <summary>
    /// The file content is held as a string, not as a stream or a byte array.
    /// </summary>
    public string FileStream { get; set; }
    public bool IsChatCompleted { get; set; }
    public OrderDetails OrderDetails { get; set; }
    public string WaterMark { get; set; }
    public string OrderUniqueNumber { get; set; }
    /// <summary>
    /// The timestamp is kept as a string, so any parsing is left to the code that reads it.
    /// </summary>
    public string EmailCopiedDateTime { get; set; }
}

public class UserData
{
    public string UserFirstName { get; set; }
    
    public string UserLastName { get; set; }
    
    public string PhoneNo { get; set; }
    
    public string Email { get; set; }
    
    public string AgentCompany { get; set; }
}

public class OrderDetails
{
    public string SalesRepresentative { get; set; }
    public string AgentType { get; set; }
    public string ClientDetails { get; set; }
    public string PropertyAddress { get; set; }
    public string AdditionalDetails { get; set; }
}

public class QuoteData
{
    public string CompanyCode { get; set; }
    public string CalculatorCode { get; set; }
    public string OperationName { get; set; }
    public string InputData { get; set; }
}
