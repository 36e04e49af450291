// 콤보 단계의 버튼 ( Combo 테이블의 값 )
public enum ButtonType
{
	None,
	A,
	B,
}
