// Stand-in for the app's account backend (Urls.BaseUrl) and Google's sign-in endpoints
// (oauth2/auth, userinfo). Not the real servers: a local stand-in, state in memory.
using System;using System.Collections.Generic;using System.IO;using System.Net;using System.Text;using System.Text.Json.Nodes;using System.Threading;using System.Threading.Tasks;
namespace Balance.Backend{public static class Server{
static readonly object L=new();
static readonly Dictionary<string,string[]> U=new(StringComparer.OrdinalIgnoreCase);//email->first,last,email,password
static readonly Dictionary<string,(string e,string n)> T=new();//token->account
static readonly Dictionary<string,int> Ids=new(StringComparer.OrdinalIgnoreCase);
public static HttpListener Start(int port){var l=new HttpListener();l.Prefixes.Add($"http://127.0.0.1:{port}/");l.Start();
Task.Run(async()=>{while(l.IsListening){HttpListenerContext c;try{c=await l.GetContextAsync();}catch{break;}_=Task.Run(()=>Serve(c));}});return l;}
static void Serve(HttpListenerContext c){int s;string b;try{var t=new StreamReader(c.Request.InputStream).ReadToEnd();lock(L)(s,b)=Handle(c.Request,t);}catch{(s,b)=(400,"");}
var o=c.Response;try{o.StatusCode=s;o.ContentType=b.StartsWith("access_token")?"text/plain":"application/json";var d=Encoding.UTF8.GetBytes(b);o.OutputStream.Write(d);o.Close();}catch{}}
static string Json(string[] u)=>new JsonObject{["user"]=new JsonObject{["firstName"]=u[0],["lastName"]=u[1],["email"]=u[2]}}.ToJsonString();
static (int,string) Handle(HttpListenerRequest q,string body){
var p=q.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();var a=q.QueryString;
if(q.HttpMethod=="GET"){
if(p=="/o/oauth2/auth"){var e=a["email"];if(string.IsNullOrEmpty(e))return(400,"");
if(!Ids.ContainsKey(e))Ids[e]=Ids.Count+1;var t=Guid.NewGuid().ToString("N");T[t]=(e,a["name"]??"");return(200,$"access_token={t}&token_type=Bearer");}
if(p=="/oauth2/v1/userinfo"){if(!T.TryGetValue(a["access_token"]??"",out var u))return(401,"");
return(200,new JsonObject{["id"]=Ids[u.e].ToString(),["email"]=u.e,["name"]=u.n,["picture"]=""}.ToJsonString());}
return(404,"");}
var r=q.HttpMethod!="POST"?0:p switch{"/api/account/register"=>1,"/api/account/login"=>2,"/api/account/forgotpassword"=>3,_=>0};
if(r==0)return(404,"");
if(JsonNode.Parse(body,new JsonNodeOptions{PropertyNameCaseInsensitive=true}) is not JsonObject j)return(400,"");
string S(string k)=>j[k] is JsonValue v&&v.TryGetValue(out string x)&&x!=""?x:null;
if(r==1){string f=S("firstName"),l=S("lastName"),e=S("email"),pw=S("password");
if(f==null||l==null||e==null||pw==null||pw!=S("confirmPassword")||U.ContainsKey(e))return(400,"");
return(200,Json(U[e]=new[]{f,l,e,pw}));}
if(r==2){string e=S("userName"),pw=S("password");if(e==null||pw==null)return(400,"");
return U.TryGetValue(e,out var u)&&u[3]==pw?(200,Json(u)):(401,"");}
return S("email") is string m&&U.ContainsKey(m)?(200,"\"sent\""):(400,"");}
static void Main(string[] args){Start(int.Parse(args[0]));Console.WriteLine($"backend on http://127.0.0.1:{args[0]}/");Thread.Sleep(-1);}}}
