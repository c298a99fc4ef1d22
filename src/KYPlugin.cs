/*
 * Static entry points for account views, quick login, logout, returning to login and a payment
 * view that takes order fields. None of these methods does any work.
 */
using UnityEngine;

public class KYPlugin : MonoBehaviour
{

	public KYPlugin ()
	{
	}

	public static void initSDK()
	{
	}
	
	public static void showAccountView()
	{
	}
	
	public static void loginQuickly()
	{
	}
	
	public static void showSetAccountView()
	{
	}
	
	public static void userLogOut()
	{
	}
	
	public static void userBackToLogin()
	{
	}
	
	
	public static void  showPayView(string dealseq,string fee,string game,string gamesvr,string subject,string md5Key,string userId)
	{
	}

}
