/*
 * Status codes the update methods return; SUCCESS is zero, others follow in order.
 */
namespace AlteRen
{
    public class PELVIDORStatus
    {
        public enum eStatus : int
        {
            SUCCESS = 0, STRING_EMPTY, STREAM_REQUIRED, INVALID_FILE, INVALID_CONTENT_FILE
        }
    }
}
