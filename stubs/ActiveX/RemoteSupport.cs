// Stand-in for the outside remote-support program that the menu ★원격지원 starts: it is not part of this build, so Start only tells the user so.
using System.Windows.Forms;

public static class RemoteSupport
{
	public static void Start() => MessageBox.Show("원격지원 프로그램을 사용할 수 없습니다.", "원격지원", MessageBoxButtons.OK, MessageBoxIcon.Information);
}
