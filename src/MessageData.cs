// 메시지 데이터 ( Message 테이블의 한 줄, 코드는 LM 의 상수 )
public class MessageData
{
	public uint miCode;
	public string mMessage;												// [n] 은 줄바꿈
}
