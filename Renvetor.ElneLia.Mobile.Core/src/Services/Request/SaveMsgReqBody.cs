/*
 * Request body for storing one message on an order: the order and property details, the sender and
 * recipient contacts, the message text, and sent and read flags. Every identifier is a string,
 * AgentTypeId included.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class SaveMsgReqBody
    {
        public string OrderRefNum { get; set; }
        public string PropertyAddress { get; set; }
        public string OrderStatus { get; set; }
        public string AgentTypeId { get; set; }
        public string MobileNumber { get; set; }
        public string RecipientEmail { get; set; }
        public string MessageText { get; set; }
        public bool IsSent { get; set; }
        public bool IsRead { get; set; }
        public string MessageFrom { get; set; }
        public string ContactName { get; set; }
        public string AgentName { get; set; }
        public string InvitationId { get; set; }
    }
}
